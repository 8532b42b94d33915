/*
 * Deals area damage around a point: every enemy-layer collider inside Radius that carries an
 * HPContainer takes the sibling Bullet's factored damage.
 */
using UnityEngine;

[RequireComponent(typeof(Bullet))]
public class AOEBullet : MonoBehaviour {

    public float Radius = 5f;

    private Bullet m_bullet;

    void Awake()
    {
        m_bullet = gameObject.GetComponent<Bullet>();
    }

    public void DoAoeDamage( Vector3 center)
    {
        // A cast over zero distance returns every collider overlapping the circle, and the shifted
        // bit limits it to the enemy layer.
        RaycastHit2D[] hitArr = Physics2D.CircleCastAll(center, Radius, Vector2.zero, 0,1 << CommonValue.Layer_Enemy);

        foreach(RaycastHit2D hit in hitArr)
        {
            HPContainer hpContainer = hit.collider.gameObject.GetComponent<HPContainer>();
            if( hpContainer != null)
            {
                hpContainer.Damage(m_bullet.GetFactoredDamage);
            }
        }
    }

}
