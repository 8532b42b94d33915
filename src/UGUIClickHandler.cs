/*
 * Turns Unity UI pointer click, down and up callbacks on this object into GameEventArg2 events
 * that pass the object and the pointer data. Get adds the handler only when it is missing, so
 * every caller on the same object shares one set of events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUIClickHandler : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public GameEventArg2<GameObject, PointerEventData> OnClick = new GameEventArg2<GameObject, PointerEventData>();
    public GameEventArg2<GameObject, PointerEventData> OnDown = new GameEventArg2<GameObject, PointerEventData>();
    public GameEventArg2<GameObject, PointerEventData> OnUp = new GameEventArg2<GameObject, PointerEventData>();

    public static UGUIClickHandler Get(Transform tran)
    {
        return tran.gameObject.GetMissingComponent<UGUIClickHandler>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick.Invoke(gameObject, eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDown.Invoke(gameObject, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnUp.Invoke(gameObject, eventData);
    }
}
