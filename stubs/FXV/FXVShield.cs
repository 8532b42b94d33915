// Stand-in for FXV Shield Effect (FXV.FXVShield): the shield's on/off state and its activation animation time; nothing is drawn.
using UnityEngine;

namespace FXV
{
    public class FXVShield : MonoBehaviour
    {
        /// <summary>Seconds an animated switch takes.</summary>
        public float ActivationTime = 1f;
        bool m_isActive = true;
        float m_animTimeLeft;

        public bool GetIsShieldActive() => m_isActive;
        public bool GetIsDuringActivationAnim() => m_animTimeLeft > 0;

        public void SetShieldActive(bool active, bool animated)
        {
            m_isActive = active;
            m_animTimeLeft = animated ? ActivationTime : 0;
        }

        void Update()
        {
            if (m_animTimeLeft > 0) m_animTimeLeft -= Time.deltaTime;
        }
    }
}
