/*
 * Shield that absorbs enemies on trigger contact. While active, each enemy on the enemy layer that
 * touches it is killed and costs the shield 1 HP. When its HPContainer dies, the shield hides with
 * animation, raises EventOnShieldDie and plays the death sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class Shield : MonoBehaviour
{
    public AudioSet ShowSound;
    public AudioSet HitSound;
    public AudioSet DieSound;
    HPContainer m_hpContainer;
    public GameEventArg1<Shield> EventOnShieldDie = new GameEventArg1<Shield>();
    FXV.FXVShield m_shield;
    Collider2D m_collider2D;

    /// <summary>
    /// Blocking starts only after the activation animation finishes, so enemies touching it during
    /// that time pass untouched.
    /// </summary>
    public bool IsActive { get => m_shield.GetIsShieldActive() && !m_shield.GetIsDuringActivationAnim(); }

    public HPContainer GetHPContainer { get => m_hpContainer; }

    void Awake()
    {
        m_hpContainer = ExtendFunc.GetMissingComponent<HPContainer>(gameObject);
        // Depletion is driven only by the HPContainer's death event, which triggers OnDie.
        m_hpContainer.EventOnDie.AddListener(OnDie);
        m_shield = transform.Find("Shield").GetComponent<FXV.FXVShield>();
        m_collider2D = GetComponent<Collider2D>();
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsActive == false) return;
        if (collision.gameObject.layer == CommonValue.Layer_Enemy)
        {
            Enemy enemy = collision.gameObject.GetComponent<Enemy>();
            if (enemy != null)
            {
                float originShieldHP = m_hpContainer.HP;    //记录一下护盾的原始血量
                // The enemy dies outright and the shield loses exactly 1 HP, whatever the enemy's
                // own HP.
                enemy.GetHPContainer.Kill();
                m_hpContainer.Damage(1);
                AudioManager.Instance.PlaySound(HitSound);
            }
        }
    }

    void OnDie(HPContainer hpContainer)
    {
        // Hiding disables the collider, so no further enemies hit a dead shield.
        HideShield(true);
        EventOnShieldDie.Invoke(this);
        AudioManager.Instance.PlaySound(DieSound);
    }

    public void ShowShield(bool isAnimated)
    {
        m_shield.SetShieldActive(true, isAnimated);
        // The collider follows the visual state, so triggers fire only while the shield is shown.
        m_collider2D.enabled = true;
        AudioManager.Instance.PlaySound(ShowSound);
    }

    public void HideShield(bool isAnimated)
    {
        m_shield.SetShieldActive(false, isAnimated);
        m_collider2D.enabled = false;
    }
}
