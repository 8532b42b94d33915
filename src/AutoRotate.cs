/*
 * Spins the object endlessly around a local axis with a looping linear tween. Start builds the
 * tween once and keeps it alive, and OnSpawned reruns Start so a reused object restarts that same
 * tween instead of stacking a new one.
 */
using UnityEngine;
using DG.Tweening;

public class AutoRotate : MonoBehaviour
{
    public bool IsRandomDirect;
    public float Period = 4;
    public bool IsClockwise = true;
    public Vector3 Axis = Vector3.forward;

    private Tweener m_rotateTweener;

    void OnSpawned()
    {
        Start();
    }

    private void Start()
    {
        if (m_rotateTweener == null)
        {
            if (!IsRandomDirect)
            {
                // Clockwise negates the target; with Axis (0,0,1) and clockwise set, the target is
                // (0,0,-360), and Incremental loops add another full turn every Period seconds.
                m_rotateTweener = transform.DOLocalRotate((IsClockwise ? -1 : 1) * 360 * Axis.normalized, Period, RotateMode.FastBeyond360)
                      .SetLoops(-1, LoopType.Incremental)
                      .SetAutoKill(false)
                      .SetEase(Ease.Linear);
            }
            else
            {
                // Each axis gets a random share of up to 360 degrees, so the axis and speed of the
                // spin vary.
                m_rotateTweener = transform.DOLocalRotate((IsClockwise ? -1 : 1) * 360 * Random.insideUnitSphere, Period, RotateMode.FastBeyond360)
                      .SetLoops(-1, LoopType.Incremental)
                      .SetAutoKill(false)
                      .SetEase(Ease.Linear);
            }
        }
        else
        {
            m_rotateTweener.Restart();
        }
    }
}
