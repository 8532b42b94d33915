/*
 * Passes any object that enters this trigger and has a StraightMover to Factory.Destroy; all other
 * objects are ignored.
 */
using UnityEngine;

public class LineBoundary : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision != null && collision.transform != null)
        {
            StraightMover mover = collision.gameObject.GetComponent<StraightMover>();
            if (mover != null)
            {
                Factory.Destroy(collision.transform);
            }
        }
    }
}
