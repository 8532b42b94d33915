// Stand-in for Digital Ruby's Thunder and Lightning (DigitalRuby.ThunderAndLightning): a bolt between its two end objects; nothing is drawn.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltPrefabScript : MonoBehaviour
    {
        /// <summary>The bolt runs from Source's position to Destination's.</summary>
        public GameObject Source, Destination;
    }
}
