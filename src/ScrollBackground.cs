/*
 * Moves the object vertically at ScrollSpeed units per second, starting at a random height and
 * wrapping to the opposite bound when it leaves the MinY to MaxY range.
 */
using UnityEngine;

public class ScrollBackground : MonoBehaviour
{
    public float MaxY;
    public float MinY;
    public float ScrollSpeed;

    void Start()
    {
        transform.position = new Vector3(0, Random.Range(MinY, MaxY), 0);
    }

    void Update()
    {
        transform.position += new Vector3(0, Time.deltaTime * ScrollSpeed, 0);
        // Wrapping both ways lets a negative speed scroll downward too.
        if (transform.position.y > MaxY)
        {
            transform.position = new Vector3(0, MinY, 0);
        }
        else if (transform.position.y < MinY)
        {
            transform.position = new Vector3(0, MaxY, 0);
        }
    }
}
