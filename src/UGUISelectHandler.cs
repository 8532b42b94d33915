/*
 * Relays Unity's select and deselect callbacks for this object as GameEventArg2 events carrying
 * the object and the event data. Get adds the component only when it is missing, so listeners on
 * the same object share one instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUISelectHandler : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public GameEventArg2<GameObject, BaseEventData> EventOnSelect = new GameEventArg2<GameObject, BaseEventData>();
    public GameEventArg2<GameObject, BaseEventData> EventOnDeselect = new GameEventArg2<GameObject, BaseEventData>();

    public static UGUISelectHandler Get(Transform tran)
    {
        return tran.gameObject.GetMissingComponent<UGUISelectHandler>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        EventOnSelect.Invoke(gameObject, eventData);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        EventOnDeselect.Invoke(gameObject, eventData);
    }
}
