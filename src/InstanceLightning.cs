using DigitalRuby.ThunderAndLightning;
using System.Collections;
using UnityEngine;

/// <summary>
/// One-shot lightning bolt between two points, returned to the pool once its duration is over.
/// </summary>
public class InstanceLightning : MonoBehaviour
{
    public float Duration = 0.3f;

    LightningBoltPrefabScript m_lightning;

    private void Awake()
    {
        m_lightning = GetComponent<LightningBoltPrefabScript>();
    }

    public void SetTwoPos(Vector3 sourcePos, Vector3 destinationPos)
    {
        m_lightning.Source.transform.position = sourcePos;
        m_lightning.Destination.transform.position = destinationPos;
        StartCoroutine(DelayDestroy());
    }

    IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(Duration);
        Factory.Destroy(this.transform);
    }
}
