/*
 * Gives a spawned object a separate trail particle system that follows its position, scale and up
 * direction each frame. On despawn it stops the particles and destroys them five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailTracker : MonoBehaviour
{
    public string TrailParticleName;
    private ParticleSystem m_particle;
    private void OnSpawned()
    {
        m_particle = Factory.Instantiate(TrailParticleName, transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.EffectLayer).GetComponent<ParticleSystem>();
    }
    private void Update()
    {
        if (m_particle != null)
        {
            m_particle.transform.position = transform.position;
            m_particle.transform.localScale = transform.lossyScale;
            m_particle.transform.up = transform.up;
        }
    }
    private void OnDespawned()
    {
        if(m_particle != null)
        {
            m_particle.Stop();
            // The delay coroutine runs on the particle's own component rather than on this
            // despawning object.
            m_particle.GetComponent<DarkTonic.PoolBoss.PoolableInfo>().StartCoroutine(DelayDie());
        }
        m_particle = null;
    }
    // Particle的Destroy是延遲發生的，所以處理延遲
    private IEnumerator DelayDie()
    {
        // The coroutine runs up to here at once, before m_particle is set to null, so the
        // transform is captured first.
        var tran = m_particle.transform;
        yield return new WaitForSeconds(5f);
        Factory.Destroy(tran);
    }
}
