// Stand-in for EZ Camera Shake (EZCameraShake.CameraShaker): shakes move the transform's localPosition and fade to rest.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        class Shake
        {
            public float Magnitude, Roughness, FadeIn, FadeOut, Age, Tick, Seed;
            public Vector3 PosInfluence;
        }

        readonly List<Shake> m_shakes = new List<Shake>();
        Vector3 m_restPosition;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>Starts a shake whose strength rises over fadeInTime, then fades to nothing over fadeOutTime.
        /// Only the position moves (scaled by posInfluence); rotInfluence is taken but the camera is not turned.</summary>
        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)
        {
            if (m_shakes.Count == 0) m_restPosition = transform.localPosition;
            m_shakes.Add(new Shake { Magnitude = magnitude, Roughness = roughness, FadeIn = fadeInTime, FadeOut = fadeOutTime, PosInfluence = posInfluence, Seed = Time.time });
        }

        void Update()
        {
            if (m_shakes.Count == 0) return;
            Vector3 offset = Vector3.zero;
            foreach (Shake s in m_shakes)
            {
                s.Age += Time.deltaTime;
                s.Tick += Time.deltaTime * s.Roughness;
                float fade = s.Age < s.FadeIn ? s.Age / s.FadeIn : Mathf.Clamp01(1 - (s.Age - s.FadeIn) / s.FadeOut);
                Vector3 noise = new Vector3(Mathf.Sin(s.Tick + s.Seed), Mathf.Sin(1.3f * s.Tick + 2 * s.Seed), Mathf.Sin(0.7f * s.Tick + 3 * s.Seed)) * 0.5f;
                offset += Vector3.Scale(noise, s.PosInfluence) * (s.Magnitude * fade);
            }
            m_shakes.RemoveAll(s => s.Age >= s.FadeIn + s.FadeOut);
            transform.localPosition = m_restPosition + (m_shakes.Count == 0 ? Vector3.zero : offset);
        }
    }
}
