/*
 * On each spawn, waits Delay seconds and then returns the object to the pool through
 * Factory.Destroy.
 */
using DarkTonic.PoolBoss;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class DelayDestroy : MonoBehaviour
{
    public float Delay = 5;

    private void OnSpawned()
    {
        StartCoroutine(DelayDie());
    }

    IEnumerator DelayDie()
    {
        yield return new WaitForSeconds(Delay);
        Factory.Destroy(transform);
    }
}
