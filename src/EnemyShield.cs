/*
 * Enemy shield that hides itself each time it spawns. While active, it absorbs bullets on the
 * bullet layer: area bullets detonate at their own position, other bullets damage the shield's HP
 * container, and every bullet that hits is then killed.
 */
using UnityEngine;

public class EnemyShield : Shield
{
    protected virtual void OnSpawned()
    {
        ShowShield(false);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsActive && collision.gameObject.layer == CommonValue.Layer_Bullet)
        {
            var bullet = collision.gameObject.GetComponent<Bullet>();
            var aoeBullet = bullet.GetComponent<AOEBullet>();
            if (aoeBullet != null)
            {
                aoeBullet.DoAoeDamage(bullet.transform.position);
            }
            else
            {
                GetHPContainer.Damage(bullet.GetFactoredDamage);
            }
            bullet.GetHPContainer.Kill();
        }
    }
}
