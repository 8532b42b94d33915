/*
 * Passes any bullet-layer object that enters this trigger to Factory.Destroy; objects on other
 * layers are left alone.
 */
using UnityEngine;

public class BulletBoundary : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision != null && collision.transform != null && collision.gameObject.layer == CommonValue.Layer_Bullet)
        {

            Factory.Destroy(collision.transform);
        }
    }
}
