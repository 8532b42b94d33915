/*
 * A repeating timed effect that spawns a named wave prefab at the player's position every m_timer
 * seconds. Because m_isRepeat is true, the base OnTrigger never sets m_isTriggered, so the timer
 * loop keeps firing. With the default fire-on-apply, the first wave appears at once. Name and
 * description are picked by prefab name, and the effect text shows the period.
 */
using UnityEngine;

public class WaveEnhancement : TimerEnhancement
{
    public string WavePrefabName = "ElectricWave";

    public WaveEnhancement(string wavePrefabName, float timerPeriod)
    {
        WavePrefabName = wavePrefabName;
        m_timer = timerPeriod;
        // Without this, the first trigger would latch m_isTriggered and, with nothing to clear it,
        // the waves would stop.
        m_isRepeat = true;
    }

    protected override void OnTrigger()
    {
        base.OnTrigger();

        // The wave is placed where the player stands when it fires.
        Wave wave = Factory.Instantiate(WavePrefabName, m_master.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.EffectLayer).GetComponent<Wave>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override EnhancementSettingConfig.EEnhancementType GetEnhancementType()
    {
        return EnhancementSettingConfig.EEnhancementType.Wave;
    }

    protected override object[] GetSavedParams()
    {
        return new object[] { WavePrefabName, m_timer };
    }

    protected override string OnGetDesc()
    {
        string effect = string.Empty;
        // Prefab names outside these two give an empty effect and name.
        if (WavePrefabName == "ElectricWave")
        {
            effect = "which shock the enemies and make them static.";
        }
        else if (WavePrefabName == "FlameWave")
        {
            effect = "which does AOE damage in a large area.";
        }
        return string.Format("Upgrade: {0}\n{1}", GetName(), effect);
    }

    //show on the card.
    protected override string OnGetName()
    {
        string name = string.Empty;
        if (WavePrefabName == "ElectricWave")
        {
            name = "Stasis Shockwave";
        }
        else if (WavePrefabName == "FlameWave")
        {
            name = "Flame Shockwave";
        }
        return name;
    }

    protected override string OnGetEffect()
    {
        // For example, a period of 7.5 shows "CD: 7.5s".
        return string.Format("CD: {0:0.0}s", m_timer);
    }
}
