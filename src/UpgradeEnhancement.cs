/// <summary>
/// Four instant upgrades built on UpgradeEnhancement, which stores one string parameter. That
/// parameter is saved and passed back to the string constructor when the upgrade is restored. Each
/// upgrade parses it as a number, multiplies it by GetLevel(), and passes the product to a player
/// or clip setting. When no level is stored, GetLevel() returns 0, so the product is 0. Some
/// descriptions also read the levels of related types from MainScene's
/// EnhancementSetting.LevelDict. Parsing happens on every call, so a non-numeric parameter throws
/// there.
/// </summary>
public class ClipSizeUpgradeEnhancement : UpgradeEnhancement
{
    public ClipSizeUpgradeEnhancement(string param):base(param)
    {

    }

    public override EnhancementSettingConfig.EEnhancementType GetEnhancementType()
    {
        return EnhancementSettingConfig.EEnhancementType.UpgradeClipSize;
    }

    protected override string OnGetDesc()
    {
        // For example, a parameter of "5" at level 2 shows "+10". The reload part multiplies the
        // first reload config's UpgradeParams by the reload level, so 0.1 × 3 shows "-0.3s".
        return string.Format("Add ammo <color=#FFFF00>+{0}</color>. And <color=#FFFF00>-{1:0.0}s</color> reloading time.", int.Parse(m_param) * GetLevel(), float.Parse(MainScene.Instance.EnhancementSetting.UpgradeReloadRateEnhancementConfig[0].UpgradeParams) * MainScene.Instance.EnhancementSetting.LevelDict[EnhancementSettingConfig.EEnhancementType.UpgradeReloadRate]);
    }

    protected override string OnGetEffect()
    {
        return string.Format("Clip Size +{0}", int.Parse(m_param) * GetLevel());
    }

    protected override string OnGetName()
    {
        return "Clip Size";
    }

    protected override void OnTrigger()
    {
        // For example, "5" at level 3 passes 15.
        m_master.SetClipSizeFromUpgrade(int.Parse(m_param) * GetLevel());
    }
}

public class DamageUpgradeEnhancement : UpgradeEnhancement
{
    public DamageUpgradeEnhancement(string param) : base(param)
    {

    }

    public override EnhancementSettingConfig.EEnhancementType GetEnhancementType()
    {
        return EnhancementSettingConfig.EEnhancementType.UpgradeDamage;
    }
    
    protected override string OnGetDesc()
    {
        // The parameter is turned into a percent. For example, 0.5 × level 2 × 100 shows "+100%".
        // The second value is the Launcher level taken from the settings dictionary.
        return string.Format("Damage <color=#FFFF00>+{0}%</color>. And <color=#FFFF00>+{1}</color> extra bullets per shot.", float.Parse(m_param) * GetLevel() * 100, MainScene.Instance.EnhancementSetting.LevelDict[EnhancementSettingConfig.EEnhancementType.Launcher]);
    }

    protected override string OnGetEffect()
    {
        return string.Format("Lv. {0}", GetLevel());
    }

    protected override string OnGetName()
    {
        return "Damage";
    }

    protected override void OnTrigger()
    {
        // The product is passed as is, so level 0 passes 0.
        m_master.SetDamageFactorFromUpgrade(float.Parse(m_param) * GetLevel());
    }
}

public class ReloadRateUpgradeEnhancement : UpgradeEnhancement
{
    public ReloadRateUpgradeEnhancement(string param) : base(param)
    {

    }
    public override EnhancementSettingConfig.EEnhancementType GetEnhancementType()
    {
        return EnhancementSettingConfig.EEnhancementType.UpgradeReloadRate;
    }

    protected override string OnGetDesc()
    {
        return string.Format("Upgrade: {0}\nAmmo reloading will be more efficient.", GetName());
    }

    protected override string OnGetEffect()
    {
        // For example, "0.25" at level 2 shows "Reloading -0.50s".
        return string.Format("Reloading -{0:0.00}s", float.Parse(m_param) * GetLevel());
    }

    protected override string OnGetName()
    {
        return "Advanced Reloading";
    }

    protected override void OnTrigger()
    {
        // Written straight to the current launcher's clip, not through the player.
        m_master.CurrentLauncher.GetClip.ReloadPeriodFactor = float.Parse(m_param) * GetLevel();
    }
}

public class ShieldUpgradeEnhancement : UpgradeEnhancement
{
    public ShieldUpgradeEnhancement(string param):base(param)
    {

    }

    public override EnhancementSettingConfig.EEnhancementType GetEnhancementType()
    {
        return EnhancementSettingConfig.EEnhancementType.UpgradeShield;
    }

    protected override string OnGetDesc()
    {
        // The cooldown reduction is parameter × level. The HP figure is the Shield level from the
        // settings dictionary.
        return string.Format("<color=#FFFF00>-{0:0.0}s</color> shield CD. And <color=#FFFF00>+{1}</color> shield HP.", float.Parse(m_param) * GetLevel(), MainScene.Instance.EnhancementSetting.LevelDict[EnhancementSettingConfig.EEnhancementType.Shield]);
    }

    protected override string OnGetEffect()
    {
        return string.Format("Lv. {0}", GetLevel());
    }

    protected override string OnGetName()
    {
        return "Shield";
    }

    protected override void OnTrigger()
    {
        m_master.SetShieldChargeFactor(float.Parse(m_param) * GetLevel());
    }
}

/// <summary>
/// The single-string constructor matches the one-element array from GetSavedParams, which is what
/// ConvertFromSave passes back.
/// </summary>
public abstract class UpgradeEnhancement : InstantEnhancement
{
    protected string m_param;

    public UpgradeEnhancement(string param)
    {
        m_param = param;
    }

    protected override object[] GetSavedParams()
    {
        return new object[] { m_param };
    }

    protected override void OnDestroy()
    {
    }
}
