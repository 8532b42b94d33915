/*
 * A boss that charges a laser behind a shield and teleports when the shield breaks. OnBlink stores
 * a target position, pauses movement, refills and shows the shield, and starts the charge
 * coroutine from BlinkShooterAttackSetting. If the charge runs its full time, its end event draws
 * a fading laser toward the player and kills the player. If the shield dies first, StopCharge ends
 * the charge and starts the blink coroutine from BlinkShooterSetting, which moves the boss to the
 * stored position and resumes movement. On death both coroutines are stopped before small
 * explosions, a large one and Boss's stage-end check.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossBlinkShooter : Boss
{
    /// <summary>
    /// Holds the blink timing, the blink effects and the laser's look, and also drives the small
    /// explosions played on death.
    /// </summary>
    public BlinkShooterSetting BlinkShooterSetting;
    public BlinkShooterAttackSetting BlinkShooterAttackSetting;
    /// <summary>
    /// Handles to the running charge and blink coroutines, kept so that shield loss and death can
    /// stop them.
    /// </summary>
    protected Coroutine m_chargeCo, m_blinkCo;
    protected Transform m_firePos;
    /// <summary>
    /// The target stored by OnBlink and used later by the blink that StopCharge starts.
    /// </summary>
    protected Vector3 m_blinkPos;
    protected LineRenderer m_laserRenderer;
    protected EnemyShield m_shield;
    protected override void Awake()
    {
        base.Awake();
        m_firePos = transform.Find("firePos");
        m_laserRenderer = transform.Find("laser").GetComponent<LineRenderer>();
        m_shield = transform.Find("shield").GetComponent<EnemyShield>();
        // Both listeners are added here once per object, so a reused boss keeps them across
        // spawns.
        BlinkShooterAttackSetting.EventOnChargeEnd.AddListener(OnEndCharge);
        // Breaking the shield is what cancels a charge and triggers the teleport.
        m_shield.EventOnShieldDie.AddListener(StopCharge);
    }
    protected override void OnSpawned()
    {
        base.OnSpawned();
        
        // The laser and shield start hidden on each spawn; OnBlink and OnEndCharge turn them on.
        m_laserRenderer.gameObject.TrySetActive(false);
        m_shield.gameObject.TrySetActive(false);
    }
    /// <summary>
    /// Starts an attack cycle toward pos. Recover(true) clears the shield's dead state and refills
    /// it, so each cycle needs the shield broken again. It always returns false.
    /// </summary>
    public virtual bool OnBlink(Vector3 pos)
    {
        m_blinkPos = pos;
        gameObject.GetComponent<EnemyMover>().PauseMove(true);
        m_shield.gameObject.TrySetActive(true);
        m_shield.GetHPContainer.Recover(true);
        m_shield.HideShield(false);
        m_shield.ShowShield(true);
        // The fire position is read once here, so the charge effects stay where the charge began.
        m_chargeCo = StartCoroutine( BlinkShooterAttackSetting.Charging(m_firePos.position) );
        return false;
    }
    protected virtual void OnEndCharge()
    {
        // Runs only when a charge completes without being stopped.
        m_laserRenderer.gameObject.TrySetActive(true);
        m_laserRenderer.SetPosition(0, m_firePos.position);
        if(MainScene.Instance.CurrentPlayer != null)
        {
            // The beam is always 40 units long: a player 10 units straight above the fire point
            // gives an end point 40 units above it.
            Vector3 laser = (MainScene.Instance.CurrentPlayer.transform.position-m_firePos.position).normalized*40f;
            m_laserRenderer.SetPosition(1, m_firePos.position + laser);
        }
        else
        {
            // With no player, the beam points along the fire point's up axis.
            m_laserRenderer.SetPosition(1, m_firePos.position + (m_firePos.up).normalized*40f);
        }
        LaserFade();
        if(MainScene.Instance.CurrentPlayer != null)
        {
            // A completed charge kills the player outright through Kill, whatever their HP.
            MainScene.Instance.CurrentPlayer.GetHPContainer.Kill();
        }
    }
    /// <summary>
    /// Resets both widths to LaserStartWidth and tweens them to zero. With the defaults, the beam
    /// shrinks from 5 to 0 over 2 seconds, and its object stays active until the next spawn.
    /// </summary>
    private void LaserFade()
    {
        m_laserRenderer.startWidth = BlinkShooterSetting.LaserStartWidth;
        m_laserRenderer.endWidth = BlinkShooterSetting.LaserStartWidth;
        DOTween.To(()=> m_laserRenderer.startWidth, x=> m_laserRenderer.startWidth = x, 0f, BlinkShooterSetting.LaserFadeDuration);
        DOTween.To(()=> m_laserRenderer.endWidth, x=> m_laserRenderer.endWidth = x, 0f, BlinkShooterSetting.LaserFadeDuration);
    }
    /// <summary>
    /// Listener for the shield's death. It stops the charge effect and coroutine, so
    /// EventOnChargeEnd never fires for this cycle, then starts the delayed teleport to m_blinkPos.
    /// </summary>
    protected virtual void StopCharge(Shield shield)
    {
        BlinkShooterAttackSetting.StopCharge();
        if (m_chargeCo != null)
        {
            StopCoroutine( m_chargeCo );
        }
        m_chargeCo = null;
        m_blinkCo = StartCoroutine( BlinkShooterSetting.StartBlink(transform.position, m_blinkPos, gameObject.GetComponent<BlinkMover>(), m_shield) );
        AudioManager.Instance.PlaySound(BlinkShooterAttackSetting.StopChargeSound);
    }
    /// <summary>
    /// Only shows the entrance effect and plays its sound; no coroutine is started here.
    /// </summary>
    public override void CheckIn()
    {
        Singleton<EffectManager>.Instance.ShowEffect(ShowEffect, transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.EffectLayer);
        AudioManager.Instance.PlaySound(ShowSound);
    }

    /// <summary>
    /// Left empty so that removal waits for the death sequence, which calls Boss's version at its
    /// end.
    /// </summary>
    protected override void DestroyByFactory()
    {
        
    }
    //-----
    protected override void PlayDieEffectAndSound()
    {
        StartCoroutine( StartPlayDieEffectAndSound() );
    }
    private IEnumerator StartPlayDieEffectAndSound()
    {
        if (m_blinkCo != null)
        {
            StopCoroutine( m_blinkCo );
        }
        m_blinkCo = null;
        // Calls the setting's StopCharge directly rather than this class's StopCharge, which would
        // start a blink.
        BlinkShooterAttackSetting.StopCharge();
        if (m_chargeCo != null)
        {
            StopCoroutine( m_chargeCo );
        }
        m_chargeCo = null;
        // With the defaults, 7 small explosions 0.2 seconds apart hold back the large one by about
        // 1.4 seconds.
        yield return StartCoroutine( BlinkShooterSetting.StartPlaySmallExplosionEffect(transform) );

        var effect = Singleton<EffectManager>.Instance.ShowEffect(ExplosionEffectPrefabName, transform.position, Quaternion.identity);
        Vector3 playerPos = MainScene.Instance.CurrentPlayer != null ? MainScene.Instance.CurrentPlayer.transform.position : Vector3.zero;
        // The explosion faces away from the player. Without a player it faces away from the world
        // origin. An empty effect name shows none.
        if (effect != null)
            effect.transform.up = - (playerPos-transform.position).normalized;

        MainScene.Instance.ShakeCamera.ShakeOnce(4f, 10f, 0.1f, 0.5f, new Vector3(0.15f, 0.15f, 0.15f), new Vector3(1, 1, 1));
        AudioManager.Instance.PlaySound(DieSound);
        // Runs Boss's removal and its stage-end check only after all death effects.
        base.DestroyByFactory();
    }
    protected override void OnDespawned()
    {
        base.OnDespawned();
        // Stops and releases the charging effect so that it does not outlive a despawned boss.
        BlinkShooterAttackSetting.StopCharge();
    }
}
[System.Serializable]
public class BlinkShooterSetting
{
    public string BlinkStartEffect;
    public string BlinkEndEffect;
    public AudioSet BlinkSound;
    public string SmallExplosionEffect;
    public AudioSet SmallExplosionSound;
    /// <summary>
    /// Seconds between the shield breaking and the teleport.
    /// </summary>
    public float BlinkDelay = 5f;
    public float LaserStartWidth = 5f;
    public float LaserFadeDuration = 2f;
    public int SmallExplosionCount = 7;
    public float SmallExplosionPeriod = 0.2f;
    public float SmallExplosionRandomRadius = 2f;
    /// <summary>
    /// Waits BlinkDelay, shows effects at both ends, then jumps the mover to endPos and unpauses
    /// it. Nothing here checks the boss's state, so the death sequence stops this coroutine before
    /// it can move the boss.
    /// </summary>
    public IEnumerator StartBlink(Vector3 startPos, Vector3 endPos, BlinkMover mover, EnemyShield shield )
    {
        yield return new WaitForSeconds(BlinkDelay);
        Singleton<EffectManager>.Instance.ShowEffect(BlinkStartEffect, startPos, Quaternion.identity);
        Singleton<EffectManager>.Instance.ShowEffect(BlinkEndEffect, endPos, Quaternion.identity);
        AudioManager.Instance.PlaySound(BlinkSound);
        mover.MovePos(endPos);
        mover.PauseMove(false);
    }
    public IEnumerator StartPlaySmallExplosionEffect(Transform tran)
    {
        int counter = SmallExplosionCount;
        // The post-decrement is compared with zero, so the body runs exactly SmallExplosionCount
        // times, and 0 or less runs none.
        while (counter --> 0)
        {
            // insideUnitCircle is 2D, so the offsets lie in the XY plane within
            // SmallExplosionRandomRadius of the boss.
            Vector3 rndPos = Random.insideUnitCircle*SmallExplosionRandomRadius;
            var go = Singleton<EffectManager>.Instance.ShowEffect(SmallExplosionEffect, rndPos + tran.position, Quaternion.identity);
            if(MainScene.Instance.CurrentPlayer != null)
            {
                // Turns each blast's up axis away from the player.
                go.transform.up = go.transform.position - MainScene.Instance.CurrentPlayer.transform.position;
            }
            AudioManager.Instance.PlaySound(SmallExplosionSound);
            yield return new WaitForSeconds(SmallExplosionPeriod);
        }
    }
}
/// <summary>
/// Holds the charge effects and timing. It keeps the live charging effect between Charging and
/// StopCharge, so it serves one charge at a time.
/// </summary>
[System.Serializable]
public class BlinkShooterAttackSetting
{
    public string StartChargeEffect;
    public string ChargingEffect;
    public string EndChargeEffect;
    public AudioSet StartChargeSound;
    public AudioSet ChargingSound;
    public AudioSet EndChargeSound;
    public AudioSet StopChargeSound;
    private GameObject m_chargingEffect;
    public float ChargeTime = 12f;
    public GameEventArg0 EventOnChargeEnd = new GameEventArg0();
    /// <summary>
    /// Stops emission so that live particles can finish, frees the effect after 5 seconds, and
    /// clears the reference so that repeat calls do nothing.
    /// </summary>
    public void StopCharge()
    {
        if(m_chargingEffect != null)
        {
            var particles = m_chargingEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (var p in particles)
            {
                p.Stop();
            }
            Singleton<EffectManager>.Instance.DestroyEffect(m_chargingEffect, 5f);
            m_chargingEffect = null;
        }
    }
    // -----
    public IEnumerator Charging(Vector3 firePos)
    {
        Singleton<EffectManager>.Instance.ShowEffect(StartChargeEffect, firePos, Quaternion.identity);
        AudioManager.Instance.PlaySound(StartChargeSound);
        // Only this effect is kept, for StopCharge to stop later.
        m_chargingEffect = Singleton<EffectManager>.Instance.ShowEffect(ChargingEffect, firePos, Quaternion.identity);
        AudioManager.Instance.PlaySound(ChargingSound);
        // By default the player has 12 seconds to break the shield.
        yield return new WaitForSeconds(ChargeTime);
        Singleton<EffectManager>.Instance.ShowEffect(EndChargeEffect, firePos, Quaternion.identity);
        AudioManager.Instance.PlaySound(EndChargeSound);
        // Reaches the boss's OnEndCharge through the listener added in Awake.
        EventOnChargeEnd.Invoke();
    }
}
