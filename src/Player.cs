/*
 * Drives the player turret. It rotates the launcher continuously, fires through it on request, and
 * relays HP, EXP, kill-stack, level and clip changes to the global GameEvent hub. Each spawn
 * resets per-run state and reloads saved enhancements and the respawn count, and each stage start
 * equips a weapon enhancement. On death it first offers a revive when allowed by raising
 * PlayerWillDie; the ad-cancel event then completes the death, while the recover event restores
 * HP. Without a revive, death raises PlayerDidDie and the object goes back through Factory.
 * MainScene reads EXP and counters from here to save scores and money.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class Player : MonoBehaviour
{
    public enum EWeaponType
    {
        Bullet,
        Laser
    }

    /// <summary>
    /// Inspector default, copied into m_weaponType on every spawn; the runtime value lives in
    /// m_weaponType.
    /// </summary>
    public EWeaponType WeaponType;

    public string BulletPrefabName;
    public string LaserPrefabName;

    public string ExplosionEffectPrefabName;
    public AudioSet DieSound;

    /// <summary>
    /// Seconds per full launcher turn at factor 1: 360 / 4 gives 90° per second.
    /// </summary>
    public float RotatePeriod = 4f;
    public float FireAnimFactor = 0.2f;

    private Launcher m_launcher;
    private HPContainer m_hpContainer;
    private EXPContainer m_expContainer;

    private bool m_canRotate;
    private string m_bulletPrefabName;
    private string m_laserPrefabName;
    private EWeaponType m_weaponType;
    private List<Enhancement> m_enhancementList = new List<Enhancement>();

    /// <summary>
    /// Multiplies rotation speed; a factor of 2 with RotatePeriod 4 gives 180° per second.
    /// </summary>
    private float m_rotateFactor = 1;
    /// <summary>
    /// When set, death skips the revive offer, the died event and the death effects.
    /// </summary>
    private bool m_isSlientKill;

    /// <summary>
    /// Revives left. It is reset to 1 on spawn, then replaced by the saved value in
    /// GetDifficultyBonus, and it drops by one with each revive offer.
    /// </summary>
    private int m_respawnLimit = 1;

    private int m_shootTimes;
    private int m_ammoRunningOutTimes;
    /// <summary>
    /// Set to (GameStages + 1) * 10 when a revive is offered, e.g. 30 at a stage count of 2, then
    /// incremented on each recover.
    /// </summary>
    private int m_stageUnionAd;

    private float m_shieldChargeReduce = 0;

    private string m_originUseWeapon;

    private Transform m_body;
    public Transform GetBody
    {
        get { return m_body; }
    }

    public HPContainer GetHPContainer { get { return m_hpContainer; } }
    public EXPContainer GetEXPContainer { get { return m_expContainer; } }

    public bool IsAlive { get { return !m_hpContainer.IsDead; } }
    public float RotateFactor { get { return m_rotateFactor; } }

    private Sequence m_fireSeq;

    public Launcher CurrentLauncher
    {
        get { return m_launcher; }
    }

    public EWeaponType CurrentWeaponType
    {
        get { return m_weaponType; }
    }

    public string CurrentWeaponName
    {
        get
        {
            // Any type other than Laser falls back to the bullet name.
            if (CurrentWeaponType == EWeaponType.Bullet)
            {
                return m_bulletPrefabName;
            }
            else if (CurrentWeaponType == EWeaponType.Laser)
            {
                return m_laserPrefabName;
            }
            return m_bulletPrefabName;
        }
    }

    public int ShootTimes
    {
        get { return m_shootTimes; }
    }

    public int AmmoRunningOutTimes
    {
        get { return m_ammoRunningOutTimes; }
    }

    public int RespawnLimit
    {
        get { return m_respawnLimit; }
    }

    public int StageUnionAd
    {
        get { return m_stageUnionAd; }
    }

    public bool IsSlient
    {
        get { return m_isSlientKill; }
    }

    public float ShieldChargeReduceTime
    {
        get { return m_shieldChargeReduce; }
    }

    /// <summary>
    /// Expects children named launcher and body and an HPContainer on this object. Transform.Find
    /// returns null for a missing child, so the GetComponent call on it would throw.
    /// </summary>
    void Awake()
    {
        m_launcher = transform.Find("launcher").GetComponent<Launcher>();
        m_launcher.SetMaster(this);
        m_launcher.gameObject.GetMissingComponent<Clip>().EventOnClipChanged.AddListener(OnClipChanged);

        m_hpContainer = GetComponent<HPContainer>();
        m_hpContainer.EventOnDie.AddListener(OnDie);

        m_expContainer = gameObject.GetMissingComponent<EXPContainer>();
        m_expContainer.EventOnEXPChanged.AddListener(OnEXPChanged);
        m_expContainer.EventOnKillStackChanged.AddListener(OnKillStackChanged);
        m_expContainer.EventOnLevelUP.AddListener(OnLevelUP);

        m_body = transform.Find("body");

        // These global listeners are added once per instance and removed only when it is
        // destroyed, so they stay attached through pooled despawns.
        Singleton<GameEvent>.Instance.GameEvent_EnemyDie.AddListener(OnEnemyDie);
        Singleton<GameEvent>.Instance.GameEvent_AdCancel.AddListener(OnDidDie);
        Singleton<GameEvent>.Instance.GameEvent_Recover.AddListener(OnDidRecover);
        Singleton<GameEvent>.Instance.GameEvent_StageStart.AddListener(OnStageStart);
    }

    void OnDestroy()
    {
        Singleton<GameEvent>.Instance.GameEvent_EnemyDie.RemoveListener(OnEnemyDie);
        Singleton<GameEvent>.Instance.GameEvent_AdCancel.RemoveListener(OnDidDie);
        Singleton<GameEvent>.Instance.GameEvent_Recover.RemoveListener(OnDidRecover);
        Singleton<GameEvent>.Instance.GameEvent_StageStart.RemoveListener(OnStageStart);
    }

    /// <summary>
    /// Per-run state is reset here on each spawn, while Awake runs once per instance.
    /// </summary>
    void OnSpawned()
    {
        m_weaponType = WeaponType;
        PlayerSave playerSave = Singleton<PlayerSave>.Instance;
        // The bullet prefab comes from the save's SelectedWeapon, not from BulletPrefabName.
        m_bulletPrefabName = playerSave.GetGameSaveData().SelectedWeapon;
        m_laserPrefabName = this.LaserPrefabName;
        m_canRotate = true;
        m_isSlientKill = false;
        m_launcher.transform.rotation = Quaternion.identity;
        m_shootTimes = 0;
        m_ammoRunningOutTimes = 0;
        m_respawnLimit = 1;
        m_shieldChargeReduce = 0;
        m_stageUnionAd = 0;
        // Clears extra clip from earlier level-ups before GetDifficultyBonus reapplies saved
        // enhancements below.
        m_launcher.GetClip.SetExtraClip(0);
        SetRotateFactor(1);
        // Removes the previous life's enhancements first, so that the saved ones granted by
        // GetDifficultyBonus are not applied on top of them.
        ClearEnhancements();
        m_expContainer.Init();
        // Only a SplashLauncher has these; after SwitchLauncher to another type they are skipped.
        SplashLauncher splashLauncher = m_launcher as SplashLauncher;
        if (splashLauncher != null)
        {
            splashLauncher.BulletCount = 1;
            splashLauncher.DamageFactor = 1f;
            splashLauncher.AngleBetween = 7;
        }
        SwitchTurretModel(0);
        GetDifficultyBonus();
    }

    void Update()
    {
        // Turns 360 / RotatePeriod × deltaTime × factor degrees per frame. deltaTime is scaled, so
        // rotation stops while the game is paused.
        if (m_canRotate)
            m_launcher.transform.Rotate(Vector3.forward, 360f / RotatePeriod * Time.deltaTime * m_rotateFactor);
    }

    /// <summary>
    /// Zeroes EXP and kill stack, rebuilds each saved EnhancementSave with
    /// Enhancement.ConvertFromSave and grants it, skipping nulls through GainEnhancement. It then
    /// loads the saved respawn count.
    /// </summary>
    private void GetDifficultyBonus()
    {
        PlayerSave save = Singleton<PlayerSave>.Instance;
        GameSaveData data = save.GetGameSaveData();
        GetEXPContainer.SetEXP(0);
        GetEXPContainer.SetKillStack(0);

        foreach (EnhancementSave save_ins in data.EnhancementsList)
        {
            GainEnhancement(Enhancement.ConvertFromSave(save_ins));
        }

        m_respawnLimit = data.RespawnLimit;
    }

    /// <summary>
    /// Calls Destroy on each tracked enhancement, then empties the list. Enhancements applied only
    /// through ApplyToPlayer, as in OnStageStart, are not in this list.
    /// </summary>
    private void ClearEnhancements()
    {
        foreach (Enhancement enh in m_enhancementList)
        {
            enh.Destroy();
        }
        m_enhancementList.Clear();
    }

    /// <summary>
    /// A revive is offered only when the kill is not silent, at least one respawn remains and an ad
    /// is loaded. In that case the count drops by one and PlayerWillDie is raised instead of
    /// finishing the death.
    /// </summary>
    private void OnDie(HPContainer hpContainer)
    {
        if (!m_isSlientKill && m_respawnLimit > 0 && HippoSDK.Instance.IsAdLoaded)
        {
            m_respawnLimit--;
            this.m_stageUnionAd = (Singleton<Difficulty>.Instance.GameStages + 1) * 10;
            Singleton<GameEvent>.Instance.GameEvent_PlayerWillDie.Invoke(this);
        }
        else
        {
            OnDidDie();
        }
    }

    /// <summary>
    /// Also bound to the global AdCancel event, so declining the revive completes this death.
    /// Enhancements are cleared before Factory.Destroy, and the effects play at the current
    /// position.
    /// </summary>
    private void OnDidDie()
    {
        if (!m_isSlientKill)
        {
            Singleton<GameEvent>.Instance.GameEvent_PlayerDidDie.Invoke(this);
        }

        ClearEnhancements();

        if (!m_isSlientKill)
            PlayDieAnim();
        Factory.Destroy(this.transform);
    }

    /// <summary>
    /// Bound to the global Recover event: restores HP, spawns a FlameWave on the effect layer and
    /// adds one to m_stageUnionAd.
    /// </summary>
    private void OnDidRecover()
    {
        GetHPContainer.Recover(true);
        Factory.Instantiate("FlameWave", this.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.EffectLayer);
        m_stageUnionAd++;
    }

    /// <summary>
    /// In a bonus stage with a stage count of 1, the weapon is always LightningBall. With any other
    /// count it picks at random among weapon configs not yet owned in the save, or among all
    /// configs when every one is owned; the int Random.Range excludes its maximum, so the index
    /// stays in range. Outside bonus stages it equips the config that matches SelectedWeapon, if
    /// there is one. EXP is zeroed afterwards.
    /// </summary>
    void OnStageStart(int stage)
    {
        if (MainScene.Instance.StageProgress.IsInBonusStage)
        {
            if (Singleton<Difficulty>.Instance.GameStages == 1)
            {
                new BulletEnhancement("LightningBall", EWeaponType.Bullet).ApplyToPlayer(this);
            }
            else
            {
                PlayerSave save = Singleton<PlayerSave>.Instance;
                GameSaveData data = save.GetGameSaveData();
                List<WeaponEnhancementConfig> weaponEnhancementConfig = new List<WeaponEnhancementConfig>();
                foreach (WeaponEnhancementConfig config in MainScene.Instance.EnhancementSetting.WeaponEnhancementConfig)
                {
                    if (!data.PossessWeaponEnhancementList.Contains(config.WeaponName))
                    {
                        weaponEnhancementConfig.Add(config);
                    }
                }
                WeaponEnhancementConfig wec = null;
                if (weaponEnhancementConfig.Count > 0)
                {
                    wec = weaponEnhancementConfig[UnityEngine.Random.Range(0, weaponEnhancementConfig.Count)];
                }
                else
                {
                    wec = MainScene.Instance.EnhancementSetting.WeaponEnhancementConfig[UnityEngine.Random.Range(0, MainScene.Instance.EnhancementSetting.WeaponEnhancementConfig.Count)];
                }
                new BulletEnhancement(wec.WeaponName, wec.WeaponType).ApplyToPlayer(this);
            }
        }
        else
        {
            PlayerSave save = Singleton<PlayerSave>.Instance;
            GameSaveData data = save.GetGameSaveData();
            foreach (WeaponEnhancementConfig wec in MainScene.Instance.EnhancementSetting.WeaponEnhancementConfig)
            {
                if (wec.WeaponName == data.SelectedWeapon)
                {
                    new BulletEnhancement(wec.WeaponName, wec.WeaponType).ApplyToPlayer(this);
                    break;
                }
            }

        }
        GetEXPContainer.SetEXP(0);
    }

    private void PlayDieAnim()
    {
        Singleton<EffectManager>.Instance.ShowEffect(ExplosionEffectPrefabName, transform.position, Quaternion.identity, null);
        // EZCameraShake arguments: magnitude 4, roughness 10, 0.1 s fade-in, 2.5 s fade-out.
        MainScene.Instance.ShakeCamera.ShakeOnce(4, 10f, 0.1f, 2.5f, new Vector3(1, 1, 1), new Vector3(2, 2, 2));
        AudioManager.Instance.PlaySound(this.DieSound);
    }

    void OnEXPChanged(EXPContainer expContainer, float deltaEXP)
    {
        Singleton<GameEvent>.Instance.GameEvent_PlayerEXPChanged.Invoke(this, expContainer.EXP);
    }

    void OnKillStackChanged(EXPContainer expContainer)
    {
        Singleton<GameEvent>.Instance.GameEvent_PlayerKillStackChanged.Invoke(this, expContainer.KillStack);
    }

    void OnLevelUP(EXPContainer expContainer, LevelUpSetting levelSetting, int level)
    {
        // Each level-up adds one extra clip, and OnSpawned resets the extra clip to 0.
        m_launcher.GetClip.AddExtraClip(1);
        Singleton<GameEvent>.Instance.GameEvent_PlayerLevelUP.Invoke(this, levelSetting, level);
    }

    void OnEnemyDie(Enemy enemy)
    {
        // Every player instance hears every enemy death, but a dead player gains nothing. The
        // floating text shows the amount AddEXP reports as added, not the raw KillEXP.
        if (IsAlive)
        {
            m_expContainer.AddKillStack(1);
            float addedEXP = m_expContainer.AddEXP(enemy.EXPSetting.KillEXP, true);
            MainScene.Instance.UISetting.StageUI.AreaEXP.ShowFloatingEXPText(enemy.transform.position, addedEXP);
            m_launcher.GetClip.AddClip(enemy.KillAddClip);
        }
    }

    private void OnClipChanged(int delta, int current, int max)
    {
        Singleton<GameEvent>.Instance.GameEvent_PlayerClipChanged.Invoke(this, delta, current, max);
        // Counts once per clip-change event that leaves the clip at 0 or below, so repeated events
        // while empty each count.
        if (current <= 0)
        {
            m_ammoRunningOutTimes++;
        }
    }

    public void SetRotateFactor(float factor)
    {
        m_rotateFactor = factor;
    }

    public void StartRotate()
    {
        m_canRotate = true;
    }

    public void StopRotate()
    {
        m_canRotate = false;
    }

    public void SetWeaponType(EWeaponType type)
    {
        m_weaponType = type;
    }

    public void SetBulletPrefabName(string name)
    {
        m_bulletPrefabName = name;
    }

    public void SetLaserPrefabName(string name)
    {
        m_laserPrefabName = name;
    }

    public void Fire()
    {
        // Passes the weapon name for the current type to the launcher's CheckCharge. m_shootTimes
        // counts every call, whatever the launcher does with it.
        if (m_weaponType == EWeaponType.Bullet)
        {
            m_launcher.CheckCharge(m_weaponType, m_bulletPrefabName);
        }
        else if (m_weaponType == EWeaponType.Laser)
        {
            m_launcher.CheckCharge(m_weaponType, m_laserPrefabName);
        }
        m_shootTimes++;
    }

    public void GainEnhancement(Enhancement enhance)
    {
        // Null is ignored. A granted enhancement is kept so that ClearEnhancements and
        // GetAllEnhancementSaves include it.
        if (enhance != null)
        {
            enhance.ApplyToPlayer(this);
            m_enhancementList.Add(enhance);
        }
    }

    public void SwitchLauncher(string launcherTypeName)
    {
        // Type.GetType must resolve launcherTypeName to a Launcher type for this to work. Shared
        // settings and turret models are copied over, then the old component is destroyed;
        // Object.Destroy takes effect at the end of the frame.
        Launcher newLauncher = m_launcher.gameObject.AddComponent(System.Type.GetType(launcherTypeName)) as Launcher;
        newLauncher.ShootEffectPrefabName = this.m_launcher.ShootEffectPrefabName;
        newLauncher.DamageFactor = this.m_launcher.DamageFactor;
        newLauncher.EmptyClipSound = this.m_launcher.EmptyClipSound;
        newLauncher.BulletAmmoConsumeList = this.m_launcher.BulletAmmoConsumeList;
        newLauncher.TurretModelList = this.m_launcher.TurretModelList;
        newLauncher.SetMaster(this);
        // The new launcher fires from the model shown now.
        newLauncher.SwitchTurretModel(newLauncher.TurretModelList.FindIndex(model => model.activeSelf));
        GameObject.Destroy(this.m_launcher);
        this.m_launcher = newLauncher;
    }

    public void SwitchTurretModel(int index)
    {
        m_launcher.SwitchTurretModel(index);
    }

    public List<EnhancementSave> GetAllEnhancementSaves()
    {
        // Builds one EnhancementSave per tracked enhancement, in the order they were granted.
        List<EnhancementSave> enhancementSaveList = new List<EnhancementSave>();
        foreach (Enhancement enh in m_enhancementList)
        {
            enhancementSaveList.Add(enh.ConvertToSave());
        }
        return enhancementSaveList;
    }

    public void SetSlientKill(bool isSlient)
    {
        m_isSlientKill = isSlient;
    }

    public void SetDamageFactorFromUpgrade(float delta)
    {
        // Stores the value as a multiplier: a delta of 0.25 becomes 1.25, replacing the previous
        // value rather than adding to it.
        m_launcher.DamageFactorFromUpgrade = delta + 1;
    }

    public void SetClipSizeFromUpgrade(int size)
    {
        // Goes through AddExtraClip, unlike OnSpawned, which uses SetExtraClip.
        m_launcher.GetClip.AddExtraClip(size);
    }

    public void SetShieldChargeFactor(float reduce)
    {
        m_shieldChargeReduce = reduce;
    }

    public void PlayFireAnim()
    {
        // Kills any running sequence first, so rapid fire restarts the squash instead of stacking
        // it.
        if (m_fireSeq != null)
        {
            m_fireSeq.Kill();
        }
        m_fireSeq = DOTween.Sequence();
        // With FireAnimFactor 0.2 and AddingPowerFactor 0.5 the amount is 0.3: the body scales to
        // (1.3, 0.7) in 0.1 s, then (0.7, 1.3) in 0.2 s, then back to 1 in 0.1 s.
        float targetScaleAdapt = this.FireAnimFactor * (1 + m_launcher.AddingPowerFactor);
        m_fireSeq.Append(this.GetBody.DOScale(new Vector3(1 + targetScaleAdapt, 1 - targetScaleAdapt, 1), 0.1f));
        m_fireSeq.Append(this.GetBody.DOScale(new Vector3(1 - targetScaleAdapt, 1 + targetScaleAdapt, 1), 0.2f));
        m_fireSeq.Append(this.GetBody.DOScale(new Vector3(1, 1, 1), 0.1f));
    }
}
