/*
 * Clears the TrailRenderer each time this object is spawned, so that an old trail does not carry
 * over.
 */
using DarkTonic.PoolBoss;
using UnityEngine;


public class TrailPoolCorrect : MonoBehaviour {
   
    private TrailRenderer m_trailRenderer;
	void Awake () {
        m_trailRenderer = GetComponent<TrailRenderer>();
	}
    private void OnSpawned()
    {
        m_trailRenderer.Clear();
    }
}
