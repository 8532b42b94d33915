/*
 * Health bar that follows an HPContainer. Init subscribes to the HP-changed event and sets the
 * fill. Update moves the bar onto the container, and LateUpdate eases a dark underlay toward the
 * fill, so after a drop the dark part lags behind. Each Init must pair with an OnDespawned, which
 * removes the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class HPBar : MonoBehaviour
{
    private Image m_dark;
    private Image m_progress;
    private HPContainer m_hpContainer;

    public virtual void Init(HPContainer hpContainer)
    {
        m_hpContainer = hpContainer;
        m_hpContainer.EventOnHPChanged.AddListener(OnHPChanged);
        // Clamp01 keeps the fill in 0..1 even when HP exceeds AllMaxHP.
        m_progress.fillAmount = Mathf.Clamp01(m_hpContainer.HP / m_hpContainer.AllMaxHP);
        // The bar stays here until the first Update moves it onto the container.
        transform.position = new Vector3(100, 0, 0);
    }

    public void OnDespawned()
    {
        m_hpContainer.EventOnHPChanged.RemoveListener(OnHPChanged);
        m_hpContainer = null;
    }

    protected virtual void OnHPChanged(HPContainer hpContainer, float current, float maxHP)
    {
        m_progress.fillAmount = Mathf.Clamp01(current / maxHP);
    }

    public void Destroy()
    {
        Factory.Destroy(transform);
    }

    protected virtual void Awake()
    {
        m_dark = GetComponent<Image>();
        m_progress = transform.Find("Progress").gameObject.GetComponent<Image>();
    }

    private void Update()
    {
        // Dereferences m_hpContainer, so Init must run before the first Update.
        SyncPos();
    }

    private void LateUpdate()
    {
        DarkApproachProgress();
    }

    private void DarkApproachProgress()
    {
        // Moves dark by deltaTime*4 of the gap, with t clamped to 1: at 60 fps, dark 1 and
        // progress 0.5 give about 0.967.
        m_dark.fillAmount = Mathf.Lerp(m_dark.fillAmount, m_progress.fillAmount, Time.deltaTime * 4);
    }

    private void SyncPos()
    {
        transform.position = m_hpContainer.transform.position;
    }
}
