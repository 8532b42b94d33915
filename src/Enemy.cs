/*
 * Core enemy component: Awake wires its HPContainer's death and HP-change events, spawning adds it
 * to the scene's EnemyCreator list and despawning removes it, and collisions with bullets or the
 * player become damage or kills. Death plays an effect, a camera shake and a sound, raises the
 * enemy-die game event and then calls Factory.Destroy. HP changes make a child named body bounce
 * in scale, and SetErrorState sends electric stun to the mover and burn to direct damage.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;


[System.Serializable]
public class EXPSetting
{
    public float KillEXP;
}

[RequireComponent(typeof(Rigidbody2D))]
//代表这个物体统帅一个敌人,比如怪物是头,身体,左脚,右脚,那么这个类将会是 头部.cs = 头部.cs + 左脚.cs + 右脚.cs
public class Enemy : MonoBehaviour
{
    // == 扫描描述: ==============
    //这个类代表一个敌人.
    //每个敌人的基本行为和基本信息都是一样的,所有敌人都继承这个类
    //这个类只包含内容逻辑,不要包含显示逻辑
    //===========================

    //=============
    public string HPBarPrefabName;
    public EXPSetting EXPSetting;
    public string ExplosionEffectPrefabName;
    public AudioSet DieSound;
    public string ShowEffect;
    public AudioSet ShowSound;
    //===========Extern 外部赋值

    //=============
    protected Rigidbody2D m_rigid2D;
    protected HPContainer m_hpContainer;

    protected HPBar m_hpbar;
    #region property
    public HPContainer GetHPContainer => m_hpContainer;
    public float MoveSpeed = 2;
    public int KillAddClip = 1;
    public Rigidbody2D Rigid2D => m_rigid2D;
    public HPBar HPBar => m_hpbar;
    #endregion

    public bool IsAlive => !GetHPContainer.IsDead;
    #region Unity生命周期
    protected virtual void Awake()
    {
        m_rigid2D = GetComponent<Rigidbody2D>();
        // The HPContainer must sit on the same object; unlike the Rigidbody2D it is not enforced
        // by RequireComponent, and both subscriptions below use it directly.
        m_hpContainer = GetComponent<HPContainer>();
        m_hpContainer.EventOnDie.AddListener(OnDie);
        m_hpContainer.EventOnHPChanged.AddListener(OnHPChanged);

    }
    protected virtual void Update()
    {
    }

    protected virtual void OnSpawned()
    {
        // Joining the creator's list keeps IsAllEnemiesDie false, so a stage cannot clear while
        // this enemy is spawned.
        MainScene.Instance.EnemyCreator.AddEnemy(this);
        if (!string.IsNullOrEmpty(HPBarPrefabName))
        {
            m_hpbar = Factory.Instantiate(HPBarPrefabName,
            Vector3.zero, Quaternion.Euler(0, 0, 90), MainScene.Instance.LayerSetting.WorldCanvas)
            .GetComponent<HPBar>();
            // Bar scale is the enemy scale over 100, e.g. a scale of 2 gives 0.02 on the world
            // canvas; EnemyScaleEnhancement keeps the same ratio.
            m_hpbar.transform.localScale = transform.localScale / 100;
            m_hpbar.Init(GetHPContainer);
        }
    }

    protected virtual void OnDespawned()
    {

        if (m_hpbar != null)
            m_hpbar.Destroy();
        m_hpbar = null;

        // Kills the bounce tween so it does not keep scaling the body after the despawn.
        if (m_bonuceSeq != null)
            m_bonuceSeq.Kill();
        m_bonuceSeq = null;
        MainScene.Instance.EnemyCreator.RemoveEnemy(this);
    }

    protected virtual void OnDie(HPContainer hpContainer)
    {
        PlayDieEffectAndSound();
        DestroyByFactory();
    }

    protected virtual void DestroyByFactory()
    {
        Singleton<GameEvent>.Instance.GameEvent_EnemyDie.Invoke(this);
        Factory.Destroy(transform);
    }

    protected virtual void PlayDieEffectAndSound()
    {
        var effectGo = Singleton<EffectManager>.Instance.ShowEffect(ExplosionEffectPrefabName,
         transform.position, Quaternion.identity);
        var playerPos = MainScene.Instance.CurrentPlayer ? MainScene.Instance.CurrentPlayer.transform.position : Vector3.zero;
        // Points the effect's up axis away from the player. With no player, the world origin is
        // used instead. An empty effect name shows none.
        if (effectGo != null)
            effectGo.transform.up = -(playerPos - transform.position).normalized;
        MainScene.Instance.ShakeCamera.ShakeOnce(4, 10, 0.1f, 0.5f, new Vector3(0.15f, 0.15f, 0.15f), new Vector3(1, 1, 1));

        AudioManager.Instance.PlaySound(DieSound);
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        if (!m_hpContainer.IsDead)
        {
            if (collision.gameObject.layer == CommonValue.Layer_Bullet)
            {
                var bullet = collision.gameObject.GetComponent<Bullet>();

                // Bullets flagged to ignore enemies, or already dead, pass without effect; any
                // other bullet is killed after this single hit.
                if (!bullet.IgnoreCollisionWithEnemy && bullet.IsAlive)
                {
                    var aoeBullet = bullet.GetComponent<AOEBullet>();
                    if (aoeBullet != null)
                    {
                        // Area bullets deal damage around the first contact point instead of
                        // hitting this enemy directly.
                        aoeBullet.DoAoeDamage(collision.contacts[0].point);
                    }
                    else
                    {
                        m_hpContainer.Damage(bullet.GetFactoredDamage);

                    }

                    bullet.GetHPContainer.Kill();

                }

            }
            else if (collision.gameObject.layer == CommonValue.Layer_Player)
            {
                // Touching the player kills both the player and this enemy.
                var player = collision.gameObject.GetComponent<Player>();
                player.GetHPContainer.Kill();
                m_hpContainer.Kill();
            }
        }
    }
    #endregion
    public enum EErrorState
    {
        Electric,
        Burn
    }
    public virtual void SetErrorState(EErrorState state, params object[] args)
    {
        switch (state)
        {
            case EErrorState.Electric:
                var mover = gameObject.GetComponent<EnemyMover>();
                if (mover != null)
                    mover.Electric();
                break;
            case EErrorState.Burn:
                // Burn expects args[0] to be a boxed float; the unboxing cast throws for any other
                // type, including a boxed int.
                GetHPContainer.Damage((float)args[0]);
                break;
            default: break;
        }

    }
    public virtual void CheckIn()
    {
        Singleton<EffectManager>.Instance.ShowEffect(ShowEffect, transform.position,
        Quaternion.identity,
        MainScene.Instance.LayerSetting.EffectLayer);
        AudioManager.Instance.PlaySound(ShowSound);
    }
    private Sequence m_bonuceSeq;

    private void OnHPChanged(HPContainer hpContainer, float hp, float maxHP)
    {
        // Enemies without a child named body skip the bounce.
        var goTrans = transform.Find("body");
        if (goTrans == null)
            {
            return;
        }
        // A running bounce is restarted instead of stacked, so rapid hits replay one squash to
        // 0.8, then 1.2, then back to 1, taking 0.3 seconds in all.
        if (m_bonuceSeq == null || !m_bonuceSeq.IsActive())
        {
            m_bonuceSeq = DOTween.Sequence();
            var unit = Vector3.one;
            var plus = unit * 1.2f;
            var minus = unit * 0.8f;

            m_bonuceSeq = DOTween.Sequence();
            m_bonuceSeq.Append(goTrans.DOScale(minus, 0.1f));
            m_bonuceSeq.Append(goTrans.DOScale(plus, 0.1f));
            m_bonuceSeq.Append(goTrans.DOScale(unit, 0.1f));
        }
        else
        {
            m_bonuceSeq.Restart();
        }
    }
    
}
