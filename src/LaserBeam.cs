using UnityEngine;

public class LaserBeam : MonoBehaviour
{
    private LineRenderer m_line;
    public float TextureScrollSpeed = 8f;
    public float TextureLengthScale = 3f;
    private void Awake()
    {
        m_line = gameObject.GetComponent<LineRenderer>();
    }
    private void Update()
    {
        Vector3 pointA = m_line.GetPosition(0);
        Vector3 pointB = m_line.GetPosition(1);
        float length = Vector3.Distance(pointA, pointB);
        // Repeats the texture once per TextureLengthScale units. A 12-unit beam at scale 3 tiles
        // it 4 times. Each beam changes its own copy of the material.
        m_line.material.mainTextureScale = new Vector2(length/TextureLengthScale, 1);
        // Offset keeps decreasing, which makes the texture scroll along the beam.
        m_line.material.mainTextureOffset -= new Vector2(Time.deltaTime*TextureScrollSpeed, 0);
    }
}
