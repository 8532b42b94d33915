/*
 * Turns a fire request into bullets or instant lasers from the active turret's fire point.
 * CheckCharge hands weapons that need charging to the PowerAdder on the same object, which later
 * calls ReadyLaunch; other weapons go straight to ReadyLaunch, which dispatches by weapon type.
 * Both paths check and spend Clip ammo through the per-name consume table, and play the empty-clip
 * sound when ammo is short. SetMaster and SwitchTurretModel must run before firing, since the
 * owner and the fire point are assigned only there.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BulletAmmoConsume
{
    public string BulletName;
    public int AmmoConsume;
}

public class Launcher : MonoBehaviour
{
    public string ShootEffectPrefabName;
    /// <summary>
    /// Searched by name in order, and the first matching entry wins.
    /// </summary>
    public List<BulletAmmoConsume> BulletAmmoConsumeList;
    public List<GameObject> TurretModelList;
    public AudioSet EmptyClipSound;

    protected Player m_master;
    protected Transform m_firePos;
    protected Clip m_clip;
    protected PowerAdder m_powerAdder;

    public float DamageFactor = 1;
    protected float m_damageFactorFromUpgrade = 1;

    public Clip GetClip
    {
        get
        {
            return m_clip;
        }
    }

    public float AllDamageFactor
    {
        get
        {
            // A DamageFactor of 1.5 and an upgrade factor of 2 give 3, which is passed to each
            // bullet or laser.
            return DamageFactor * DamageFactorFromUpgrade;
        }
    }

    public float DamageFactorFromUpgrade
    {
        get
        {
            return m_damageFactorFromUpgrade;
        }

        set
        {
            m_damageFactorFromUpgrade = value;
        }
    }

    public float AddingPowerFactor
    {
        get
        {
            // Non-zero only while OnEndCharging is inside its ReadyLaunch call, since the charge
            // factor is reset right after.
            return m_powerAdder.GetAddingPowerFactor;
        }
    }

    public Transform GetFirePos
    {
        get
        {
            return m_firePos;
        }
    }

    virtual protected void Awake()
    {
        // Both components are expected on the same object; OnSpawned and CheckCharge use them
        // without a null check.
        m_clip = this.gameObject.GetComponent<Clip>();
        m_powerAdder = this.gameObject.GetComponent<PowerAdder>();
    }

    virtual protected void OnSpawned()
    {
        // Refills the clip to its maximum each time the launcher is spawned.
        m_clip.Init();
    }

    virtual protected void Update()
    {

    }

    virtual protected Bullet CreateABullet(string bulletPrefabName)
    {
        GameObject newObject = Factory.Instantiate(bulletPrefabName, m_firePos.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer);
        Bullet bullet = newObject.GetComponent<Bullet>();
        bullet.SetMaster(m_master);
        bullet.SetBulletVelocity(m_firePos.transform.up);
        bullet.SetBulletDamageFactor(AllDamageFactor);

        return bullet;
    }


    virtual protected Laser CreateALaser(string laserName)
    {
        GameObject newObject = Factory.Instantiate(laserName, m_firePos.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer);
        Laser laser = newObject.GetComponent<Laser>();
        laser.SetMaster(m_master);
        laser.SetPositions(m_firePos.position, m_firePos.up);
        laser.SetLaserDamageFactor(AllDamageFactor);

        // The laser resolves its hits inside Shoot, before the launcher spends ammo.
        laser.Shoot(m_firePos.position, m_firePos.up, this);

        Singleton<EffectManager>.Instance.ShowEffect(laser.ShootEffect, m_firePos.position, Quaternion.identity);

        return laser;
    }

    virtual protected bool CanFire(string bulletName, Clip clip)
    {
        foreach(BulletAmmoConsume item in BulletAmmoConsumeList)
        {
            if(item.BulletName == bulletName)
            {
                return clip.IsAnyClipRemaining(item.AmmoConsume);
            }
        }

        // A name missing from the table cannot be fired at all.
        return false;
    }

    virtual protected int GetAmmoConsume(string bulletName)
    {
        foreach (BulletAmmoConsume item in BulletAmmoConsumeList)
        {
            if (item.BulletName == bulletName)
            {
                return item.AmmoConsume;
            }
        }

        // An unlisted name costs nothing, though CanFire already rejects it.
        return 0;
    }

    virtual public void CheckCharge(Player.EWeaponType weaponType, string weaponName)
    {
        if(!m_powerAdder.IsWeaponNeedCharge(weaponName))
        {
            ReadyLaunch(weaponType, weaponName);
        }
        else
        {
            m_powerAdder.StartCharging(weaponType, weaponName);
        }
    }

    virtual public void ReadyLaunch(Player.EWeaponType weaponType, string weaponName)
    {
        // Bullets go through the bullet path, everything else through the laser path.
        if(weaponType == Player.EWeaponType.Bullet)
        {
            Launch(weaponName);
        }
        else
        {
            Shoot(weaponName);
        }

        // Plays even when the clip was short and nothing was fired.
        m_master.PlayFireAnim();

    }

    virtual public void Launch(string bulletPrefabName)
    {
        if (CanFire(bulletPrefabName, m_clip))
        {
            Bullet bullet = CreateABullet(bulletPrefabName);
            m_clip.ReduceClip(GetAmmoConsume(bulletPrefabName));

            GameObject effectObject = Singleton<EffectManager>.Instance.ShowEffect(ShootEffectPrefabName, this.m_firePos.transform.position, Quaternion.identity);
            effectObject.transform.up = this.m_firePos.transform.up;

            AudioManager.Instance.PlaySound(bullet.LaunchSound);
        }
        else
        {
            AudioManager.Instance.PlaySound(EmptyClipSound);
        }
    }

    virtual public void Shoot(string laserName)
    {
        if (CanFire(laserName, m_clip))
        {
            Laser laser = CreateALaser(laserName);
            m_clip.ReduceClip(GetAmmoConsume(laserName));

            GameObject effectObject = Singleton<EffectManager>.Instance.ShowEffect(ShootEffectPrefabName, this.m_firePos.transform.position, Quaternion.identity);
            effectObject.transform.up = this.m_firePos.transform.up;

            AudioManager.Instance.PlaySound(laser.ShootSound);
        }
        else
        {
            AudioManager.Instance.PlaySound(EmptyClipSound);
        }
    }

    virtual public void SetMaster(Player player)
    {
        m_master = player;
    }


    public void SwitchTurretModel(int index)
    {
        for(int i = 0; i < TurretModelList.Count; i++)
        {
            TurretModelList[i].TrySetActive(index == i);
        }
        TurretModelList[index].TrySetActive(true);
        // The fire point is the child named firePos of the chosen model, and index must be within
        // TurretModelList.
        m_firePos = TurretModelList[index].transform.Find("firePos");
    }
}
