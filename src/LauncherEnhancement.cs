/// <summary>
/// An instant upgrade that copies the config's bullet count, damage factor and angle spacing into
/// the player's current launcher, but only when that launcher is a SplashLauncher. The turret model
/// is switched in every case. The name is fixed, and the effect text shows the bullet count. The
/// config object itself is the saved parameter, so restoring needs a constructor that takes that
/// config.
/// </summary>
public class LauncherEnhancement : InstantEnhancement
{
    private LauncherEnhancementConfig m_config;

    public LauncherEnhancement(LauncherEnhancementConfig config)
    {
        m_config = config;
    }

    public override EnhancementSettingConfig.EEnhancementType GetEnhancementType()
    {
        return EnhancementSettingConfig.EEnhancementType.Launcher;
    }

    protected override object[] GetSavedParams()
    {
        return new object[] { m_config };
    }

    protected override void OnDestroy()
    {
    }

    protected override string OnGetDesc()
    {
        return string.Format("Upgrade: {0}\nMore bullets per shot.", GetName());
    }

    protected override string OnGetEffect()
    {
        return string.Format("{0} bullets", m_config.BulletsCount);
    }

    protected override string OnGetName()
    {
        return "Launcher";
    }

    protected override void OnTrigger()
    {
        // For any other launcher type, the cast gives null and the stats are left as they are.
        SplashLauncher shotgun = m_master.CurrentLauncher as SplashLauncher;
        if (shotgun != null)
        {
            shotgun.BulletCount = m_config.BulletsCount;
            shotgun.DamageFactor = m_config.DamageFactor;
            shotgun.AngleBetween = m_config.AngleBetween;
        }

        //Upgrade Appearance 
        m_master.SwitchTurretModel(m_config.TurretModelIndex);
    }
}
