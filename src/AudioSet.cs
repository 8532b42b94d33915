/*
 * Serializable pairing of a clip with its volume, which defaults to 1.
 */
using UnityEngine;

[System.Serializable]
public class AudioSet
{
    public AudioClip Sound;
    public float Volume=1;
}
