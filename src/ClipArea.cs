/*
 * Shows the current ammo as a number plus a row of at most seven bullet icons. Icons are cloned
 * from a hidden template on demand, and each one wiggles when it is switched on. An extra
 * m_shenglue object appears once ammo goes above seven. Icons are never destroyed, so the child
 * list only grows, and each icon's wiggle sequence is cached by its Transform.
 */
#pragma warning disable 109
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#pragma warning restore 109


public class ClipArea : PanelAreaBase
{
    private Transform m_clipContent;
    private Transform m_shenglue;
    private GameObject m_clipGO;
    private Dictionary<Transform, Sequence> m_ammoAnimDict = new Dictionary<Transform, Sequence>();
    private TMPro.TextMeshProUGUI m_clipText;
    private Tweener m_textColorTweener;

    protected override void Init(Transform tran)
    {
        m_clipContent = tran.Find("ClipContent");
        m_clipGO = m_clipContent.Find("clip").gameObject;
        m_clipGO.TrySetActive(false);
        m_clipText = tran.Find("ClipText").GetComponent<TMPro.TextMeshProUGUI>();
        m_shenglue = tran.Find("shenglue");
        m_shenglue.gameObject.TrySetActive(false);
    }

    protected override void OnShow()
    {
        base.OnShow();
        AudioManager.Instance.PlayMusic(2);
    }

    protected override void InitEvent()
    {
    }

    private void KillTweener()
    {
        if (m_textColorTweener != null)
        {
            m_textColorTweener.Kill();
        }
        m_textColorTweener = null;
    }

    public void SetClipText(int ammo, int delta, int max)
    {
        m_clipText.SetText(ammo.ToString());

        // The hidden template found in Init is itself a child of m_clipContent, so it counts here
        // and serves as one of the icons.
        int clipCount = m_clipContent.childCount;

        // Caps the icon count at seven: ammo 10 with 3 existing children gives showAmmo 7 and
        // creates 4 clones, while negative ammo creates none.
        int showAmmo = Mathf.Clamp(ammo, 0, 7);

        if (showAmmo > clipCount)
        {
            int createCount = showAmmo - clipCount;

            for (int i = 0; i < createCount; i++)
            {
                GameObject.Instantiate(m_clipGO, m_clipContent);
            }
        }

        for (int i = 0; i < m_clipContent.childCount; i++)
        {
            // Children with an index below ammo are switched on and the rest are switched off; the
            // flag TrySetActive returns, together with i < ammo, decides whether the wiggle plays.
            bool justShown = m_clipContent.GetChild(i).gameObject.TrySetActive(i < ammo);

            if (justShown && i < ammo)
            {
                Transform tran = m_clipContent.GetChild(i);

                // One wiggle sequence is cached per icon and replayed with Restart rather than
                // recreated on every ammo change, so it is kept alive when it completes.
                if (!m_ammoAnimDict.ContainsKey(tran))
                {
                    // Turns +30°, then −30°, then back to 0° over 0.4 s in all; a new sequence
                    // starts by itself under DOTween's default autoplay.
                    Sequence seq = DOTween.Sequence().SetAutoKill(false);

                    seq.Append(tran.DOLocalRotate(new Vector3(0f, 0f, 30f), 0.1f).SetEase(Ease.Linear));
                    seq.Append(tran.DOLocalRotate(new Vector3(0f, 0f, -30f), 0.2f).SetEase(Ease.Linear));
                    seq.Append(tran.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.1f).SetEase(Ease.Linear));

                    m_ammoAnimDict.Add(tran, seq);
                }
                else
                {
                    m_ammoAnimDict[tran].Restart();
                }
            }
        }

        m_shenglue.gameObject.TrySetActive(ammo > 7);
    }
}
