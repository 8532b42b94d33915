/*
 * Shows and hides a single tutorial overlay image and reports guide progress through the shared
 * GameEvent singleton: ShowGuide drives visibility, and a click on the overlay raises the
 * guide-over event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuideArea : PanelAreaBase
{
    Image m_guide1;
    protected override void Init(Transform tran)
    {
        m_guide1 = tran.Find("guide1").GetComponent<Image>();
        // The overlay starts hidden until ShowGuide(1) is called.
        ExtendFunc.TrySetActive(m_guide1.gameObject, false);
    }

    protected override void InitEvent()
    {
        UGUIClickHandler.Get(m_guide1.transform).OnClick.AddListener(OnClickGuide1);
    }

    public void ShowGuide(int index)
    {
        // Only index 1 shows the overlay; 2 and every other value hide it.
        if (index == 1)
        {
            ExtendFunc.TrySetActive(m_guide1.gameObject, true);
        }
        else if (index == 2)
        {
            ExtendFunc.TrySetActive(m_guide1.gameObject, false);
        }
        else
        {
            ExtendFunc.TrySetActive(m_guide1.gameObject, false);
        }
    }

    /// <summary>
    /// Waits one second, then raises the guide-start event with the given index.
    /// </summary>
    IEnumerator DelayStart(int index)
    {
        yield return new WaitForSeconds(1f);
        Singleton<GameEvent>.Instance.GameEvent_Guide_Start.Invoke(index);
    }

    private void OnClickGuide1(GameObject go, PointerEventData data)
    {
        Singleton<GameEvent>.Instance.GameEvent_Guide_Over.Invoke();
    }
}
