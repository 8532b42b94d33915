/*
 * Detects a swipe in a chosen direction. The pointer-down position is stored, and on pointer up
 * EventOnSuccess fires if the drag, projected onto the direction, reaches the minimum distance.
 * Raw pointer events come from the shared UGUIClickHandler.
 */
using UnityEngine;

public class UGUIGesture : MonoBehaviour
{
    public GameEventArg1<GameObject> EventOnSuccess = new GameEventArg1<GameObject>();

    private Vector2 m_downPos;

    private float m_minDistance;
    private Vector2 m_direct;

    public static UGUIGesture Get(Transform tran, Vector2 direct, float minDistance = 150f)
    {
        UGUIGesture gesture = tran.gameObject.GetMissingComponent<UGUIGesture>();
        gesture.m_minDistance = minDistance;
        gesture.m_direct = direct;
        return gesture;
    }

    void Awake()
    {
        UGUIClickHandler.Get(transform).OnDown.AddListener(OnMouseDown);
        UGUIClickHandler.Get(transform).OnUp.AddListener(OnMouseUp);
    }

    private void OnMouseDown(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        m_downPos = data.position;
    }

    private void OnMouseUp(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        var upPos = data.position;
        // With direction (1,0) and a drag from (100,50) to (300,80), the dot product is 200, which
        // passes the default 150; a longer direction vector lowers the drag needed.
        if (Vector2.Dot(upPos - m_downPos, m_direct) >= m_minDistance)
        {
            EventOnSuccess.Invoke(gameObject);
        }
    }
}
