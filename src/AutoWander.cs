/*
 * On spawn, snaps the object to WanderSteps and then yoyos it to the negated offset and back, at
 * Period/2 per leg, so one full swing lasts Period.
 */
using UnityEngine;
using DG.Tweening;

public class AutoWander : MonoBehaviour
{
    public Vector3 WanderSteps = new Vector3(0, 1, 0);
    public float Period = 1;

    private Tweener m_wanderTweener;

    void OnSpawned()
    {
        transform.localPosition = WanderSteps;

        if (m_wanderTweener == null)
        {
            m_wanderTweener = transform.DOLocalMove(-WanderSteps, Period / 2)
                      .SetLoops(-1, LoopType.Yoyo)
                      .SetEase(Ease.InOutSine);
        }
    }
}
