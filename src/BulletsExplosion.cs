/*
 * When the host dies, this picks one config at random and fires its projectiles evenly around a
 * full circle, starting from a random angle. Bullets are created with a velocity direction along
 * each angle. Lasers are placed and fired at once, so they deal their damage at the moment of the
 * explosion. Every projectile is given a null master.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 每个子弹如何发射
/// </summary>
[System.Serializable]
public class BulletsExplosionConfig
{
    public Player.EWeaponType WeaponType;
    /// <summary>
    /// Factory prefab name; it has to carry a Bullet or Laser component that matches WeaponType.
    /// </summary>
    public string BulletPrefabName="NormalBullet";
    /// <summary>
    /// Number of projectiles spread evenly over 360 degrees.
    /// </summary>
    public int BulletsCount=16;
    /// <summary>
    /// Multiplier handed to the bullet or laser damage factor setter.
    /// </summary>
    public float DamageFactor=1;    
}
/// <summary>
/// 圆周爆炸
/// </summary>
public class BulletsExplosion : Explosion
{
    public List<BulletsExplosionConfig> ConfigList;
    /// <summary>
    /// 创建一个子弹
    /// </summary>
    private Bullet CreateABullet(BulletsExplosionConfig config,float angle)
    {
        // Spawned in the bullet layer at the exploding object's position.
        Bullet bullet = Factory.Instantiate(config.BulletPrefabName, transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer).GetComponent<Bullet>();
        bullet.SetMaster(null);
        // Rotates the unit x vector by angle around z to get the direction; for example, 90 gives
        // straight up.
        bullet.SetBulletVelocity(Quaternion.Euler(0, 0, angle) * Vector3.right);
        bullet.SetBulletDamageFactor(config.DamageFactor);
        return bullet;
    }
    private Laser CreateALaser(BulletsExplosionConfig config, float angle)
    {
        Laser laser = Factory.Instantiate(config.BulletPrefabName, transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer).GetComponent<Laser>();
        laser.SetMaster(null);
        //设置位置
        laser.SetPositions(transform.position, Quaternion.Euler(0, 0, angle) * Vector3.right);
        //设置伤害
        laser.SetLaserDamageFactor(config.DamageFactor);
        // A null launcher is passed, so OnShoot is never called and the laser's charge factor
        // stays at whatever it already held.
        laser.Shoot(transform.position, Quaternion.Euler(0, 0, angle) * Vector3.right, null);
        return laser;
    }
    protected override void OnTrigger()
    {
        //随机从列表中取一种子弹
        BulletsExplosionConfig config = ConfigList[Random.Range(0, ConfigList.Count)];
        // Float overload, so the random start angle anywhere in [-180, 180) rotates the whole
        // ring.
        float angle = Random.Range(-180, 180f);
        // For example, 16 bullets gives 22.5 degrees between neighbours. A count of 0 makes the
        // loop run zero times.
        float angleBetween = 360f / config.BulletsCount;
        for (int i = 0; i < config.BulletsCount; i++)
        {
            // Weapon types other than bullet and laser spawn nothing.
            if(config.WeaponType==Player.EWeaponType.Bullet)
            {
                Bullet bullet = CreateABullet(config, angle + i * angleBetween);
            }
            else if(config.WeaponType == Player.EWeaponType.Laser)
            {
                Laser laser = CreateALaser(config, angle + i * angleBetween);
            }

        }
    }
}
