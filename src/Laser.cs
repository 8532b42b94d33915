/*
 * A beam weapon built from child LineRenderers. Awake collects the renderers and hooks
 * EventOnShoot. SetPositions draws each line from the start point for Length units. Shoot finds
 * the boundary along the beam, box-casts up to it, and damages every live Enemy or active
 * EnemyShield it hits. OnSpawned resets the master and damage factor, makes the lines fully opaque
 * again, and starts a fade that removes the laser through Factory after FadeTime. Damage grows
 * with the launcher's charge and the damage factor.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Laser : MonoBehaviour
{
    public float Damage=1;
    public float Length=30;
    public float FadeTime=0.83f;
    public float MaxChargePowerExtraDamage;
    public string ShootEffect;
    public string HitEffect;
    public AudioSet ShootSound;
    public AudioSet HitSound;
    public bool IgnoreAdvancedLauncher = false;
    /// <summary>
    /// Computed as (Damage + charge × MaxChargePowerExtraDamage) × factor. For example, with Damage
    /// 1, extra 2, charge 0.5 and factor 1.5, the result is (1 + 1) × 1.5 = 3.
    /// </summary>
    public float GetFactoredDamage
    {
        get
        {
            return (Damage + m_chargingPowerFactor * MaxChargePowerExtraDamage) * m_damageFactor;
        }
    }
    /// <summary>
    /// 事件
    /// </summary>
    public GameEventArg1<Launcher> EventOnShoot = new GameEventArg1<Launcher>();
    protected Player m_master;
    protected List<LineRenderer> m_lineRenderers = new List<LineRenderer>();
    /// <summary>
    /// Only written in OnShoot, so lasers that never receive EventOnShoot keep its previous value
    /// (0 on a new instance).
    /// </summary>
    protected float m_chargingPowerFactor;
    /// <summary>
    /// Set to 1 again in OnSpawned, so a factor from SetLaserDamageFactor lasts only until the next
    /// spawn.
    /// </summary>
    protected float m_damageFactor = 1;
    /// <summary>
    /// 预制体启动的时候，初始化LineRenderer、绑定注册事件
    /// </summary>
    protected virtual void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each child is expected to hold a LineRenderer. The first one's startWidth later sets
            // the hit box size.
            m_lineRenderers.Add(transform.GetChild(i).GetComponent<LineRenderer>());
        }
        // The listener copies the launcher's charge factor before the damage is read.
        EventOnShoot.AddListener(OnShoot);
    }
    /// <summary>
    /// 激光发射，计算充能比例
    /// </summary>
    /// <param name="launcher"></param>
    protected virtual void OnShoot(Launcher launcher)
    {
        m_chargingPowerFactor = launcher.AddingPowerFactor;
    }
    /// <summary>
    /// 重置参数
    /// </summary>
    protected virtual void OnSpawned()
    {
        // Clears state from earlier use so it does not carry over to this spawn.
        m_master = null;
        m_damageFactor = 1;
        foreach (LineRenderer l in m_lineRenderers)
        {
            Color startColor = l.startColor;
            Color endColor = l.endColor;
            startColor.a = 1;
            endColor.a = 1;
            l.startColor = startColor;
            l.endColor = endColor;
            // Both gradients come from the line's own colours, so only alpha is tweened: from 1
            // down to 0.
            Color2 opaqueGradient = new Color2(startColor, endColor);
            startColor.a = 0;
            endColor.a = 0;
            Color2 transparentGradient = new Color2(startColor, endColor);
            //设置结束后销毁
            l.DOColor(opaqueGradient, transparentGradient, FadeTime).OnComplete(() =>
                {
                    // Runs when the FadeTime tween ends and removes the whole laser object through
                    // Factory.
                    Factory.Destroy(transform);
                }
            );
        }
    }
    /// <summary>
    /// 设置LineRenderer的起止坐标
    /// </summary>
    public virtual void SetPositions(Vector3 startPos, Vector3 direct)
    {
        foreach (LineRenderer l in m_lineRenderers)
        {
            // Point 0 is the muzzle. Point 1 lies Length units away along the normalized
            // direction, whatever the direction's magnitude.
            l.SetPosition(0, startPos);
            l.SetPosition(1, startPos + direct.normalized * Length);
        }
    }
    /// <summary>
    /// 设置激光的主人
    /// </summary>
    public virtual void SetMaster(Player master)
    {
        m_master = master;
    }
    /// <summary>
    /// 激光发射，沿着LineRenderer的线段检测碰撞，造成伤害  
    /// 更新时需要注意越线激光的更新，例如激光被NormalEnemy阻挡，阻挡层的激光LineRenderer是连线的，但是激光的伤害到之前会截止
    /// </summary>
    public virtual void Shoot(Vector3 firePos, Vector3 shootDirect,Launcher launcher)
    {
        //检测边界碰撞点
        RaycastHit2D boundaryHit2D = Physics2D.Raycast(firePos, shootDirect, 100, 1 << CommonValue.Layer_Boundary);
        // The boundary is searched up to 100 units. If nothing is found, no damage is dealt.
        if (boundaryHit2D.collider != null)
        {
            Vector2 firePosV2 = firePos;
            // The distance to the boundary point limits how far the hit box sweeps.
            float distance = (firePosV2 - boundaryHit2D.point).magnitude;
            //沿激光方向检测包含长度的长方形平面的碰撞盒
            RaycastHit2D[] hits = Physics2D.BoxCastAll(firePos, new Vector2(m_lineRenderers[0].startWidth, m_lineRenderers[0].startWidth), Vector3.SignedAngle(Vector3.right, shootDirect, Vector3.forward), shootDirect, distance, 1 << CommonValue.Layer_Enemy);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider != null)
                {
                    //检测角色的HP
                    Enemy enemy = hits[i].collider.GetComponent<Enemy>();
                    // A live Enemy is damaged first. A shield is checked only when the collider
                    // holds no live Enemy.
                    if (enemy != null && enemy.IsAlive)
                    {
                        // Each hit collider takes the full factored damage, and for every hit an
                        // effect is shown and a sound played.
                        enemy.GetHPContainer.Damage(GetFactoredDamage);
                        //添加命中效果
                        Singleton<EffectManager>.Instance.ShowEffect(HitEffect, hits[i].point, Quaternion.identity);
                        AudioManager.Instance.PlaySound(HitSound);
                    }
                    else
                    {
                        //检测护盾的HP
                        EnemyShield enemyShield = hits[i].collider.GetComponent<EnemyShield>();
                        // Inactive shields are skipped, so the beam hits whatever lies behind
                        // them.
                        if (enemyShield != null && enemyShield.IsActive)
                        {
                            enemyShield.GetHPContainer.Damage(GetFactoredDamage);
                            //添加命中效果
                            Singleton<EffectManager>.Instance.ShowEffect(HitEffect, hits[i].point, Quaternion.identity);
                            AudioManager.Instance.PlaySound(HitSound);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 设置激光伤害系数
    /// </summary>
    public virtual void SetLaserDamageFactor(float factor)
    {
        m_damageFactor = factor;
    }
}
