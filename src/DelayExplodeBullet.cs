/*
 * On each spawn, waits Delay seconds and then kills the sibling Bullet's HPContainer.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Bullet))]
public class DelayExplodeBullet : MonoBehaviour {

    /// <summary>
    /// 延遲時間
    /// </summary>
    public float Delay = 1f;

    private Bullet m_bullet;

    void Awake()
    {
        m_bullet = gameObject.GetComponent<Bullet>();
    }

    void OnSpawned()
    {
        StartCoroutine(DelayExplode());
    }

    IEnumerator DelayExplode()
    {
        yield return new WaitForSeconds(Delay);
        // Skips the kill when the bullet already died during the wait.
        if(!m_bullet.GetHPContainer.IsDead)
        {
            m_bullet.GetHPContainer.Kill();
        }
        
    }

}
