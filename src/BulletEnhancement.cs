/// <summary>
/// A weapon card that, once applied, switches the player's weapon kind and, for the Bullet and
/// Laser kinds, also sets the prefab that weapon uses. It derives from InstantEnhancement, so
/// OnTrigger runs as soon as ApplyToPlayer has set m_master. The card's name and description are
/// picked by matching BulletPrefabName against a fixed set of prefab names. GetSavedParams returns
/// the constructor arguments in constructor order, which lets Enhancement.ConvertFromSave rebuild
/// the card with Activator.CreateInstance.
/// </summary>
public class BulletEnhancement : InstantEnhancement
{
    public string BulletPrefabName;
    public Player.EWeaponType WeaponType;

    /// <summary>
    /// Parameter order (string, EWeaponType) must match the array from GetSavedParams, because the
    /// saved array is used to choose this constructor when the card is restored.
    /// </summary>
    public BulletEnhancement(string bulletPrefabName,Player.EWeaponType weaponType)
    {
        BulletPrefabName = bulletPrefabName;
        WeaponType = weaponType;       
    }

    public override EnhancementSettingConfig.EEnhancementType GetEnhancementType()
    {
        return EnhancementSettingConfig.EEnhancementType.Weapon;
    }

    protected override object[] GetSavedParams()
    {
        // Keep this order in step with the constructor, or restoring from a save finds no matching
        // constructor.
        return new object[] { BulletPrefabName ,WeaponType};
    }

    protected override void OnDestroy()
    {
    }

    protected override string OnGetDesc()
    {        
        // If the prefab name matches none of the branches, effect stays empty and the result is
        // "Equip <name> " with nothing after the name.
        string effect = string.Empty;
        if (BulletPrefabName == "NormalBullet")
        {
            effect = "which is a kind of vanilla weapon.";
        }
        else if (BulletPrefabName == "BombRocket")
        {
            effect = "which dose <color=#0654E7>AOE</color> damage in a large area.";
        }
        else if (BulletPrefabName == "FollowBullet")
        {
            effect = "which follow and destroy your enemy with homing system.";
        }
        else if (BulletPrefabName == "SplashBulletMedium")
        {
            effect = "which split into more energy balls incredibly.";
        }
        else if (BulletPrefabName == "LaserBlue")
        {
            effect = "Eliminate all cells precisely!";
        }
        else if (BulletPrefabName == "LightningBall")
        {
            effect = "Shock the cells in a large area.";
        }
        else if (BulletPrefabName == "LaserLightning")
        {            
            effect = "Unleash the power of electric shock upon cells!";
        }
        else if (BulletPrefabName == "Fireball")
        {
            effect = "Flame Blast! \n(<color=#0654E7>Tips: Keep tapping for a while.</color>)";
        }

        // GetName goes through OnGetName, so the coloured weapon name is built into the
        // description. For example, "BombRocket" gives "Equip <color=#0654E7>Demolition
        // Bomb</color> which dose …".
        return string.Format("Equip {0} {1}", GetName(),effect);
    }

    protected override string OnGetEffect()
    {
        return string.Format("Selected");
    }

    protected override string OnGetName()
    {
        // An unmatched prefab name returns an empty name, and the description then has no name in
        // it either.
        string name = string.Empty;        
        if (BulletPrefabName == "NormalBullet")
        {
            name = "<color=#0654E7>Cannon</color>";
        }
        else if (BulletPrefabName == "BombRocket")
        {
            name = "<color=#0654E7>Demolition Bomb</color>";
        }
        else if (BulletPrefabName == "FollowBullet")
        {
            name = "<color=#0654E7>Homing Missile</color>";
        }
        else if (BulletPrefabName == "SplashBulletMedium")
        {
            name = "<color=#0654E7>Energy Ball</color>";
        }
        else if (BulletPrefabName == "LaserBlue")
        {
            name = "<color=#0654E7>Laser</color>.";
        }
        else if (BulletPrefabName == "LightningBall")
        {
            name = "<color=#0654E7>Lightning Ball</color>.";
        }
        else if (BulletPrefabName == "LaserLightning")
        {
            name = "<color=#0654E7>Chain Lightning</color>.";
        }
        else if (BulletPrefabName == "Fireball")
        {
            name = "<color=#0654E7>Fireball</color>.";
        }

        return name;
    }

    protected override void OnTrigger()
    {
        // The weapon type is set first. The prefab name is passed on only for Bullet or Laser, so
        // any other type changes only the type.
        m_master.SetWeaponType(WeaponType);

        if (WeaponType == Player.EWeaponType.Bullet)
        {
            m_master.SetBulletPrefabName(BulletPrefabName);
        }
        else if (WeaponType == Player.EWeaponType.Laser)
        {
            m_master.SetLaserPrefabName(BulletPrefabName);
        }
        
    }

}
