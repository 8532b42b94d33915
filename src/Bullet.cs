using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Bullet : MonoBehaviour {

    /// <summary>
    /// Bullet基礎攻擊
    /// </summary>
    public float Damage = 1f;
    /// <summary>
    /// 子彈基礎移動速度
    /// </summary>
    public float MoveSpeed = 12f;
    /// <summary>
    /// 子彈擁有充能之後，增加 最大傷害
    /// 當 擁有者使用充能發射時 會依照 充能程度 產生不同的 傷害
    /// </summary>
    public float MaxChargePowerExtraDamage = 0f;
    /// <summary>
    /// 子彈擁有充能之後，增加 最大比例
    /// 當 擁有者使用充能發射時 會依照 充能程度 產生不同的 尺寸
    /// </summary>
    public float MaxChargePowerExtraScale = 0;
    /// <summary>
    /// Bullet擊中EnemyBullet是否要忽略(兩個Bullet間的碰撞測試)
    /// 預設忽略 因此 通常 碰撞到各自(敵軍/我軍) 的子彈 會互相抵銷
    /// </summary>
    public bool IgnoreCollisionWithEnemy;
    /// <summary>
    /// 是否忽略Advanced Launcher
    /// 關鍵資訊：GameSetting.BulletSetting.IsAllWithAvanceLauncher
    /// </summary>
    public bool IgnoreAdvancedLauncher;
    /// <summary>
    /// 子彈發射時發出的聲音屬性
    /// </summary>
    public AudioSet LaunchSound;
    /// <summary>
    /// 子彈消失時發出的聲音屬性
    /// </summary>
    public AudioSet DieSound;
    /// <summary>
    /// 子彈消失時放的特效
    /// </summary>
    public string ExplosionEffectPrefabName;

    /// <summary>
    /// 是一個事件物件，讓外部可以聆聽發射事件
    /// </summary>
    public GameEventArg1<Launcher> EventOnFire = new GameEventArg1<Launcher>();

    protected Player m_master;
    protected Rigidbody2D m_rigid2D;
    /// <summary>
    /// 繞過Destroy，提早判別Bullet已被銷毀
    /// 因為Destroy(gameObject)後面程式還是會執行
    /// </summary>
    protected bool m_isDestroyed = false;
    protected HPContainer m_hpContainer;
    /// <summary>
    /// 蓄力時，給予蓄力進度係數
    /// </summary>
    protected float m_chargingPowerFactor = 0f;
    protected float m_damageFactor = 1f;

    /// <summary>
    /// 是否永遠將子彈頭像視移動方向一致
    /// </summary>
    public bool IsAlwaysFaceVelocity = true;

    /// <summary>
    /// 取得有蓄力加成後的最大傷害
    /// </summary>
    public float GetFactoredDamage
    {
        get
        {
            // Example: Damage 1, charge 0.5, extra damage 4 and damage factor 2 gives (1 + 0.5 *
            // 4) * 2 = 6.
            return (Damage + m_chargingPowerFactor * MaxChargePowerExtraDamage) * m_damageFactor;
        }
    }
    public Rigidbody2D Rigid2D
    {
        get
        {
            return m_rigid2D;
        }
    }
    public bool IsAlive
    {
        get
        {
            return !m_isDestroyed;
        }
    }
    public HPContainer GetHPContainer
    {
        get
        {
            return m_hpContainer;
        }
    }
    public float GetChargingPower
    {
        get
        {
            return m_chargingPowerFactor;
        }
    }


    protected virtual void Awake()
    {
        m_rigid2D = transform.GetComponent<Rigidbody2D>();
        // An HPContainer is required on the same object, or Awake fails here.
        m_hpContainer = gameObject.GetComponent<HPContainer>();
        m_hpContainer.EventOnDie.AddListener(OnDie);
        EventOnFire.AddListener(OnFire);
    }
    protected virtual void OnSpawned()
    {
        // Bullets are pooled and reused, so the destroyed flag and damage factor are reset on each
        // spawn.
        m_isDestroyed = false;

        m_damageFactor = 1;
    }
    protected virtual void Update()
    {
        if (IsAlwaysFaceVelocity)
        {
            transform.up = m_rigid2D.velocity;
        }
    }
    /// <summary>
    /// 子彈死亡事件
    /// </summary>
    /// <param name="hpContainer"></param>
    protected virtual void OnDie(HPContainer hpContainer)
    {

        // Set first so IsAlive reads false for anything that checks during the rest of this death.
        m_isDestroyed = true;
        GameObject effect = Singleton<EffectManager>.Instance.ShowEffect(ExplosionEffectPrefabName, transform.position, Quaternion.identity);
        // The effect faces back against the direction of travel.
        effect.transform.up = -m_rigid2D.velocity.normalized;
        // The effect scales with charge like the bullet did. Extra scale 1 and charge 0.5 gives
        // 1.5.
        effect.transform.localScale = Vector3.one * (1 + MaxChargePowerExtraScale * m_chargingPowerFactor);
        PersistenceDamage persistenceDamage = effect.GetComponent<PersistenceDamage>();
        if( persistenceDamage != null)
        {
            // Lingering damage effects deal the bullet's factored damage as damage per second.
            persistenceDamage.DPS = GetFactoredDamage;
        }

        AudioManager.Instance.PlaySound(DieSound);

        // The bullet returns to the pool last, after its velocity and charge have been read above.
        Factory.Destroy(transform);
    }

    /// <summary>
    /// 子彈發射事件
    /// </summary>
    /// <param name="launcher"></param>
    protected virtual void OnFire(Launcher launcher)
    {
        // Charge is copied at fire time, so scale and damage follow it from then on.
        m_chargingPowerFactor = launcher.AddingPowerFactor;

        transform.localScale = Vector3.one * (1 + MaxChargePowerExtraScale * m_chargingPowerFactor);
    }

    /// <summary>
    /// 設定 子彈的擁有者 (主人) 
    /// </summary>
    /// <param name="player"></param>
    public virtual void SetMaster(Player player)
    {
        m_master = player;
    }
    /// <summary>
    /// 設定 子彈移動向量
    /// </summary>
    /// <param name="direct"></param>
    public virtual void SetBulletVelocity(Vector3 direct)
    {
        // Only the direction is used, and speed is always MoveSpeed. A zero vector gives zero
        // velocity.
        m_rigid2D.velocity = direct.normalized * MoveSpeed;

        if (IsAlwaysFaceVelocity)
        {
            transform.up = m_rigid2D.velocity;
        }
    }
    /// <summary>
    /// 設定子彈傷害係數
    /// </summary>
    /// <param name="factor"></param>
    public virtual void SetBulletDamageFactor(float factor)
    {
        m_damageFactor = factor;
    }


}
