/*
 * Every frame, forces the world rotation to the fixed Euler angles in Rotate.
 */
using UnityEngine;

public class RotateIdentity : MonoBehaviour
{
    public Vector3 Rotate;
    void Update()
    {
        transform.rotation = Quaternion.Euler(Rotate);
    }
}
