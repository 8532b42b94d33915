/*
 * Passes any object that enters this trigger and carries a PoolBoss PoolableInfo to
 * Factory.Destroy.
 */
using UnityEngine;

public class Boundary : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision != null && collision.transform != null && collision.gameObject.GetComponent<DarkTonic.PoolBoss.PoolableInfo>() != null)
        {
            Factory.Destroy(collision.transform);
        }
    }
}
