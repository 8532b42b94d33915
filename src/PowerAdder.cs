/*
 * Charges a weapon while fire is held and releases it with a power factor. A state field gates the
 * flow: Disabled until spawned and again after despawn, Idle when ready, and Charging between
 * StartCharging and the end-charge event. Update advances the timer and keeps the charging effect
 * at the launcher's fire point. OnEndCharging turns the elapsed time into a factor, calls back
 * into the launcher and returns to Idle.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChargeWeapon
{
    public string NeedChargeWeaponName;
    public float MaxChargeTime = 1.10f;
}

[RequireComponent(typeof(Launcher))]
public class PowerAdder : MonoBehaviour
{
    public enum EState
    {
        Idle,
        Charging,
        Disabled,
    }
    public List<ChargeWeapon> NeedChargeWeapon;

    public string AddingEffect;
    public AudioSet AddingSound;

    public string MaxPowerEffect;
    public AudioSet MaxPowerSound;

    protected EState m_state;
    protected float m_timer;

    protected ChargeWeapon m_nowChargingWeapon;
    protected Player.EWeaponType m_nowChargingWeaponType;

    protected Launcher m_launcher;

    protected float m_addingPowerFactor;
    public float GetAddingPowerFactor
    {
        get
        {
            return m_addingPowerFactor;
        }
    }

    protected GameObject m_addingEffect;

    private void Awake()
    {
        m_state = EState.Disabled;
        m_launcher = gameObject.GetComponent<Launcher>();
        // Subscribed once in Awake, not on spawn, so pooled reuse does not add duplicate
        // listeners; removed when destroyed.
        Singleton<GameEvent>.Instance.GameEvent_UIOnPlayerEndCharge.AddListener(OnEndCharging);
    }

    private void OnDestroy()
    {
        Singleton<GameEvent>.Instance.GameEvent_UIOnPlayerEndCharge.RemoveListener(OnEndCharging);
    }

    private void OnSpawned()
    {
        m_state = EState.Idle;
        m_timer = 0;
        m_nowChargingWeapon = null;
        m_addingPowerFactor = 0;
    }

    void OnDespawned()
    {
        m_state = EState.Disabled;

        if(m_addingEffect != null)
        {
            // On despawn the charging effect is removed at once rather than faded.
            Factory.Destroy(m_addingEffect.transform);
        }
        m_addingEffect = null;        
    }

    private void Update()
    {
        if(m_state == EState.Charging && m_nowChargingWeapon != null)
        {
            // The timer grows until it passes MaxChargeTime; the next frame plays the max-power
            // cue and pins the timer to exactly MaxChargeTime, after which neither branch runs, so
            // the cue plays once per charge.
            if(m_timer < m_nowChargingWeapon.MaxChargeTime)
            {
                m_timer += Time.deltaTime;
            }
            else if(m_timer > m_nowChargingWeapon.MaxChargeTime) // 第一次充满电后
            {
                MaxPower();
                m_timer = m_nowChargingWeapon.MaxChargeTime;
            }
        }

        if (m_addingEffect != null)
        {
            m_addingEffect.transform.position = m_launcher.GetFirePos.transform.position;
        }
    }

    public bool IsWeaponNeedCharge(string name)
    {
        foreach (ChargeWeapon item in NeedChargeWeapon)
        {
            if (item.NeedChargeWeaponName == name)
            {
                return true;
            }
        }

        return false;
    }

    public void StartCharging(Player.EWeaponType weaponType, string weaponName)
    {
        // Requests made while already charging, or before spawn, are ignored.
        if(m_state == EState.Charging || m_state == EState.Disabled)
        {
            return;
        }
        m_state = EState.Charging;

        m_timer = 0;

        m_addingPowerFactor = 0;

        // If no entry matches, m_nowChargingWeapon keeps its previous value.
        foreach (ChargeWeapon item in NeedChargeWeapon)
        {
            if (item.NeedChargeWeaponName == weaponName)
            {
                m_nowChargingWeapon = item;
                break;
            }
        }

        m_nowChargingWeaponType = weaponType;

        m_addingEffect = Singleton<EffectManager>.Instance.ShowEffect(AddingEffect, m_launcher.GetFirePos.transform.position, Quaternion.identity);
    }

    public void OnEndCharging()
    {
        if(m_state == EState.Idle || m_state == EState.Disabled)
        {
            return;
        }

        // Releasing after 0.55 seconds with MaxChargeTime 1.10 gives 0.5, and holding past the
        // maximum gives 1.
        m_addingPowerFactor = Mathf.Clamp01(m_timer / m_nowChargingWeapon.MaxChargeTime);
        // The factor must be set before this call, since the launcher reads it through
        // AddingPowerFactor while firing; it is reset to 0 right after.
        m_launcher.ReadyLaunch(m_nowChargingWeaponType, m_nowChargingWeapon.NeedChargeWeaponName);
        ClearAddingEffect();
        m_state = EState.Idle;
        m_addingPowerFactor = 0;
    }

    public void MaxPower()
    {
        Singleton<EffectManager>.Instance.ShowEffect(MaxPowerEffect, m_launcher.GetFirePos.transform.position, Quaternion.identity);
        AudioManager.Instance.PlaySound(MaxPowerSound);
    }

    protected void ClearAddingEffect()
    {
        if (m_addingEffect != null)
        {
            ParticleSystem[] particles = m_addingEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem item in particles)
            {
                // Particles are stopped first and the object is removed after 5 seconds, so
                // emitted particles can fade out instead of vanishing.
                item.Stop();
            }

            Singleton<EffectManager>.Instance.DestroyEffect(m_addingEffect, 5.0f);
            m_addingEffect = null;
        }
    }
}
