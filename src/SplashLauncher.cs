/*
 * Fires a fan of BulletCount projectiles per shot, angling bullets apart and offsetting lasers
 * sideways, while spending ammo only once per volley. The indexed create methods are new overloads
 * called from the overridden Launch and Shoot. A projectile flagged IgnoreAdvancedLauncher is
 * fired straight and ends the volley after itself.
 */
using UnityEngine;

public class SplashLauncher : Launcher
{
    public int BulletCount = 3;
    public float AngleBetween = 10;

    protected virtual Bullet CreateABullet(string bulletPrefabName, int index)
    {
        GameObject newObject = Factory.Instantiate(bulletPrefabName, m_firePos.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer);
        Bullet bullet = newObject.GetComponent<Bullet>();
        bullet.SetMaster(m_master);
        if(!bullet.IgnoreAdvancedLauncher)
        {
            int delta = index * 2;
            // The angle is (2i - (N - 1)) times half of AngleBetween: with 3 bullets and 10
            // degrees this gives -10, 0 and 10, and with 2 bullets it gives -5 and 5.
            Quaternion q = Quaternion.Euler(0, 0, (delta - (BulletCount - 1) ) * (AngleBetween / 2));
            bullet.SetBulletVelocity(q * m_firePos.transform.up);
        }
        else
        {
            bullet.SetBulletVelocity(m_firePos.transform.up);
        }
        
        bullet.SetBulletDamageFactor(AllDamageFactor);

        return bullet;
    }

    public override void Launch(string bulletPrefabName)
    {
        if (CanFire(bulletPrefabName, m_clip))
        {
            Bullet returnBullet = null;
            for (int i = 0; i < BulletCount; i++)
            {
                Bullet bullet = CreateABullet(bulletPrefabName, i);
                // Each bullet is told which launcher fired it through its EventOnFire.
                bullet.EventOnFire.Invoke(this);

                if (i == 0)
                {
                    returnBullet = bullet;
                }

                if(bullet.IgnoreAdvancedLauncher)
                {
                    break;
                }
                
            }
            // Ammo is spent once for the whole volley, whatever the bullet count.
            m_clip.ReduceClip(GetAmmoConsume(bulletPrefabName));

            GameObject effectObject = Singleton<EffectManager>.Instance.ShowEffect(ShootEffectPrefabName, this.m_firePos.transform.position, Quaternion.identity);
            effectObject.transform.up = this.m_firePos.transform.up;

            // Only the first projectile's sound plays.
            AudioManager.Instance.PlaySound(returnBullet.LaunchSound);
        }
        else
        {
            AudioManager.Instance.PlaySound(EmptyClipSound);
        }
    }

    protected virtual Laser CreateALaser(string laserName, int index)
    {
        GameObject newObject = Factory.Instantiate(laserName, m_firePos.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer);
        Laser laser = newObject.GetComponent<Laser>();
        laser.SetMaster(m_master);

        Vector3 firePos = m_firePos.position;

        if (!laser.IgnoreAdvancedLauncher)
        {
            int delta = index * 2;
            // The same spread, applied as a sideways offset along the fire point's right axis;
            // with 3 lasers and AngleBetween 10 the offsets are about -0.29, 0 and 0.29 units.
            firePos = m_firePos.position + m_firePos.right.normalized * (delta - (BulletCount - 1)) * (AngleBetween / 34f / 2);
        }

        laser.SetPositions(firePos, m_firePos.up);
        laser.SetLaserDamageFactor(AllDamageFactor);

        // Raised before Shoot, so listeners can act before the laser resolves its hits; a
        // LaserLightning fired from here also reads BulletCount as its chain length.
        laser.EventOnShoot.Invoke(this);

        laser.Shoot(firePos, m_firePos.up, this);
        Singleton<EffectManager>.Instance.ShowEffect(laser.ShootEffect, firePos, Quaternion.identity);

        return laser;
    }

    public override void Shoot(string laserName)
    {
        if (CanFire(laserName, m_clip))
        {
            Laser returnLaser = null;

            for (int i = 0; i < BulletCount; i++)
            {
                Laser laser = CreateALaser(laserName, i);

                if (i == 0)
                {
                    returnLaser = laser;
                }

                if(laser.IgnoreAdvancedLauncher)
                {
                    break;
                }
            }
            // As with bullets, ammo is spent once, after all lasers are created.
            m_clip.ReduceClip(GetAmmoConsume(laserName));

            GameObject effectObject = Singleton<EffectManager>.Instance.ShowEffect(ShootEffectPrefabName, this.m_firePos.transform.position, Quaternion.identity);
            effectObject.transform.up = this.m_firePos.transform.up;

            AudioManager.Instance.PlaySound(returnLaser.ShootSound);
        }
        else
        {
            AudioManager.Instance.PlaySound(EmptyClipSound);
        }
    }
}
