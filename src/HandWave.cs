/*
 * Returns this object to Factory when OnWaveVanish is called.
 */
using UnityEngine;

public class HandWave : MonoBehaviour
{
    public void OnWaveVanish()
    {
        Factory.Destroy(transform);
    }
}
