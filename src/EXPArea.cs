/*
 * Drives three pieces of in-game feedback: experience numbers that pop up at a world position and
 * float away, a kill-stack counter, and a level-up banner. Floating texts come from a pool in
 * m_floatingEXPTextList; each is taken from the front or cloned from the hidden prototype. A
 * one-shot sequence animates it, and that sequence's last callback returns it to the pool. The
 * banner keeps a single sequence that is built on first use and restarted afterwards.
 */
#pragma warning disable 109
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#pragma warning restore 109


public class EXPArea : PanelAreaBase
{
    private Transform m_floatingEXPTextContent;
    private GameObject m_floatingTextPrototype;
    /// <summary>
    /// Pool of hidden floating texts; an object sits in this list only between its sequence's end
    /// callback and its next reuse.
    /// </summary>
    private List<GameObject> m_floatingEXPTextList = new List<GameObject>();
    private EStackTextMoveState m_killStackMoveState;
    private RectTransform m_stackContent;
    private TMPro.TextMeshProUGUI m_stackText;
    private Tweener m_stackTextAnimTweener;
    private Tweener m_stackTextSlideInTweener, m_stackTextSlideOutTweener;
    private TMPro.TextMeshProUGUI m_levelUPText;
    private Sequence m_levelUpAnimSeq;

    protected override void Init(Transform tran)
    {
        m_floatingEXPTextContent = tran.Find("FloatingEXPTextContent");
        m_floatingTextPrototype = m_floatingEXPTextContent.Find("FloatingEXPText").gameObject;
        m_floatingTextPrototype.TrySetActive(false);

        m_stackContent = tran.Find("StackContent") as RectTransform;
        m_stackText = (m_stackContent).Find("StackText").GetComponent<TMPro.TextMeshProUGUI>();

        m_killStackMoveState = EStackTextMoveState.Sleep;

        m_levelUPText = tran.Find("LevelUPText").GetComponent<TMPro.TextMeshProUGUI>();
        m_levelUPText.gameObject.TrySetActive(false);
    }

    protected override void InitEvent()
    {
    }

    public void ShowLevelUPText(int level)
    {
        m_levelUPText.gameObject.TrySetActive(true);

        // Alpha 0 and scale 5 are the values the banner grows and fades in from.
        Color color = m_levelUPText.color;
        color.a = 0;
        m_levelUPText.color = color;
        m_levelUPText.transform.localScale = 5 * Vector3.one;

        if (m_levelUpAnimSeq == null)
        {
            m_levelUpAnimSeq = DOTween.Sequence();

            m_levelUpAnimSeq.SetAutoKill(false);

            // Timeline: from 0 to 0.3 s the scale goes from 5 to 1 while the text fades in, from
            // 0.3 to 1.3 s it holds, and from 1.3 to 1.5 s it fades out and shrinks to 0 before it
            // is hidden.
            m_levelUpAnimSeq.Append(m_levelUPText.transform.DOScale(1f, 0.3f));
            m_levelUpAnimSeq.Insert(0, m_levelUPText.DOFade(1f, 0.3f));

            m_levelUpAnimSeq.AppendInterval(1f);

            m_levelUpAnimSeq.Append(m_levelUPText.DOFade(0f, 0.2f));
            m_levelUpAnimSeq.Insert(1.3f, m_levelUPText.transform.DOScale(0f, 0.2f));

            m_levelUpAnimSeq.OnComplete(() =>
            {
                m_levelUPText.gameObject.TrySetActive(false);
            });
        }
        else
        {
            m_levelUpAnimSeq.Restart();
        }
    }

    public void ShowKillStack(int stack)
    {
        m_stackText.SetText(stack.ToString());
    }

    public void ShowFloatingEXPText(Vector3 pos, float exp)
    {
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(pos);
        Vector2 targetAnchorPos = screenPoint;
        // Converts the world position to screen space and then to the content rect's local space;
        // a null camera is what RectTransformUtility expects for a Screen Space Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_floatingEXPTextContent as RectTransform, screenPoint, null, out targetAnchorPos);

        GameObject go = null;
        if (m_floatingEXPTextList.Count > 0)
        {
            go = m_floatingEXPTextList[0];

            m_floatingEXPTextList.RemoveAt(0);
        }
        else
        {
            go = GameObject.Instantiate(m_floatingTextPrototype, m_floatingEXPTextContent);

        }
        go.gameObject.TrySetActive(true);
        go.GetRectTransform().anchoredPosition = targetAnchorPos;

        Sequence seq = DOTween.Sequence();
        {
            go.transform.localScale = Vector3.zero;
            seq.Append(go.transform.DOScale(1.5f, 0.3f));
            seq.Append(go.transform.DOScale(1f, 0.2f));

            TMPro.TextMeshProUGUI text = go.gameObject.GetComponent<TMPro.TextMeshProUGUI>();
            text.color = Color.white;
            // The target is worked out now from the anchored position that was just set, so the
            // text rises 150 units from where it appeared. The rise runs from 0.5 to 1.0 s,
            // alongside the fade inserted at 0.5 s.
            seq.Append(text.rectTransform.DOAnchorPos(new Vector2(0, 150) + text.rectTransform.anchoredPosition, 0.5f));
            seq.Insert(0.5f, text.DOColor(new Color(1, 1, 1, 0), 0.5f));
            // Runs at 1.0 s, after the rise and the fade, to hide the object and hand it back to
            // the pool.
            seq.AppendCallback(() =>
            {
                text.gameObject.TrySetActive(false);
                m_floatingEXPTextList.Add(text.gameObject);
            });

            // The value is truncated toward zero, but the sign is tested on the float: 12.7 shows
            // "+12", 0.5 shows "+0" and -3.9 shows "-3".
            string str = ((int)exp).ToString();
            text.SetText(exp > 0 ? "+" + str : str);
        }
    }

    public enum EStackTextMoveState
    {
        Sleep,
        SlideIn,
        SlideOut,
        Awake,
    }
}
