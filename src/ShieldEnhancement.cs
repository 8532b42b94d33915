/*
 * Builds a shield around the player after a delay. The delay is shortened by the player's
 * ShieldChargeReduceTime. On the first trigger the shield is spawned; after that it is shown again
 * and recovered. Because m_isRepeat stays false, the base OnTrigger sets m_isTriggered, which
 * pauses the countdown until the shield's die event clears it. So the next recharge starts only
 * after the shield breaks. Since PeriodicEnhancement fires once on apply, a shield appears at
 * once. OnDestroy stops the timer, unhooks the event and destroys the shield.
 */
using System.Collections;
using DarkTonic.PoolBoss;
using UnityEngine;

public class ShieldEnhancement : TimerEnhancement
{
    public string ShieldPrefabName = "EnergyShield";
    protected Shield m_shield;

    public  ShieldEnhancement(string shieldPrefabName,float timerPeriod)
    {
        ShieldPrefabName = shieldPrefabName;
        // Base recharge period in seconds, saved together with the prefab name.
        m_timer = timerPeriod;
    }

    protected override IEnumerator StartTimer()
    {
        while (true)
        {
            if (!m_isTriggered)
            {
                // The reduction is read at the start of each countdown. For example, 10 − 3 waits
                // 7 seconds. A zero or negative result waits only until the end of the frame.
                float timer = m_timer - m_master.ShieldChargeReduceTime;
                if (timer > 0)
                {
                    yield return new WaitForSeconds(timer);
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
                OnTrigger();
            }
            else
            {
                // While the shield is up, the flag is checked again every frame.
                yield return new WaitForEndOfFrame();
            }
        }
    }

    protected override void OnTrigger()
    {
        // Sets m_isTriggered, because this class leaves m_isRepeat false.
        base.OnTrigger();

        // The shield object is created once and reused on later triggers.
        if (m_shield == null)
        {
            m_shield = Factory.Instantiate(ShieldPrefabName, m_master.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.ShieldLayer).GetComponent<Shield>();
            m_shield.EventOnShieldDie.AddListener(OnShieldDie);
        }
        m_shield.HideShield(false);
        m_shield.ShowShield(true);
        m_shield.GetHPContainer.Recover(true);
    }

    protected virtual void OnShieldDie(Shield shield)
    {
        m_isTriggered = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The listener is removed before destroying, so the die event of the removed shield no
        // longer reaches this instance.
        m_shield.EventOnShieldDie.RemoveListener(OnShieldDie);
        Factory.Destroy(m_shield.transform);
        m_shield = null;
    }

    public override EnhancementSettingConfig.EEnhancementType GetEnhancementType()
    {
        return EnhancementSettingConfig.EEnhancementType.Shield;
    }

    protected override object[] GetSavedParams()
    {
        return new object[] { ShieldPrefabName, m_timer };
    }

    protected override string OnGetDesc()
    {
        return string.Format("Upgrade: {0}\nA shield which prevent you from a fatal missed shot.", GetName());
    }

    protected override string OnGetName()
    {
        return "Energy Shield";
    }

    protected override string OnGetEffect()
    {
        // Reads max HP from the pooled source prefab, not from a live shield, so the value is
        // available before any shield exists.
        return string.Format("{0} HP", PoolBoss.PoolItemInfoByName(ShieldPrefabName).SourceTrans.GetComponent<HPContainer>().AllMaxHP);
    }
}
