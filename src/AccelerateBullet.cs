/*
 * Speeds up the sibling Bullet each frame along its current heading by Accelerate per second; a
 * stopped bullet stays stopped, since a zero vector normalizes to zero.
 */
using UnityEngine;

[RequireComponent(typeof(Bullet))]
public class AccelerateBullet : MonoBehaviour {

    public float Accelerate = 15f;

    private Bullet m_bullet;

    void Awake()
    {
        m_bullet = gameObject.GetComponent<Bullet>();
    }

    void Update()
    {
        m_bullet.Rigid2D.velocity = m_bullet.Rigid2D.velocity + m_bullet.Rigid2D.velocity.normalized * Accelerate * Time.deltaTime;
    }
}
