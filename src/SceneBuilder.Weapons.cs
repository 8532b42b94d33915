using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// The turret, the weapons and the effects they spawn, registered with the pool.
    /// </summary>
    static void BuildPlayerAndWeapons()
    {
    }

    static EnhancementSettingConfig BuildEnhancementSetting()
    {
        return new EnhancementSettingConfig();
    }
}
