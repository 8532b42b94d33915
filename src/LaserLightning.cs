/*
 * Fires an instant lightning laser. A raycast finds the boundary, and a box cast along that
 * stretch finds the first enemy or shield. A hit enemy starts a chain that jumps to nearby living
 * enemies, and struck enemies are kept in a list so the chain never revisits one. When fired from
 * a SplashLauncher, the number of jumps equals its BulletCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserLightning : Laser
{
    public string LightningPrefabName;
    public float SeekTargetBoxWidth;
    public float SeekExtraTargetsRadius;
    public float ExtraTargetDamageFactor;

    /// <summary>
    /// Emptied only on spawn, so enemies struck by earlier Shoot calls of the same instance are
    /// skipped as well.
    /// </summary>
    List<Enemy> m_attackedTargets = new List<Enemy>();

    int m_findTargetCount;

    protected override void OnSpawned()
    {
        base.OnSpawned();
        m_attackedTargets.Clear();
    }

    public override void Shoot(Vector3 firePos, Vector3 shootDirect, Launcher launcher)
    {
        // If no boundary lies within 100 units, nothing is drawn or damaged.
        RaycastHit2D hit = Physics2D.Raycast(firePos, shootDirect, 100.0f, 1 << CommonValue.Layer_Boundary);
        if(hit.collider != null)
        {
            Vector2 firePosV2 = firePos;
            float flyDistance = (firePosV2 - hit.point).magnitude;

            // The box is a square of side SeekTargetBoxWidth, turned to the firing angle in
            // degrees and swept only as far as the boundary point, on the enemy layer.
            RaycastHit2D targetHit = Physics2D.BoxCast(firePos, new Vector2(SeekTargetBoxWidth, SeekTargetBoxWidth), Vector3.SignedAngle(Vector3.right, shootDirect, Vector3.forward), shootDirect, flyDistance, 1 << CommonValue.Layer_Enemy);
            if (targetHit.collider != null)
            {
                Enemy enemy = targetHit.collider.GetComponent<Enemy>();
                if (enemy != null)
                {
                    InstanceLightning lightning = Factory.Instantiate(LightningPrefabName, this.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer).GetComponent<InstanceLightning>();
                    lightning.SetTwoPos(firePos, enemy.transform.position);

                    Singleton<EffectManager>.Instance.ShowEffect(HitEffect, enemy.transform.position, Quaternion.identity);
                    AudioManager.Instance.PlaySound(HitSound);

                    // A plain launcher gives a budget of 1, so at most one extra enemy is struck.
                    int findTargetMaxCount = 1;
                    if (launcher != null)
                    {
                        if (launcher as SplashLauncher != null)
                        {
                            findTargetMaxCount = (launcher as SplashLauncher).BulletCount;
                        }
                    }
                    m_findTargetCount = findTargetMaxCount;
                    SeekTarget(enemy);

                    // The first target takes the full factored damage, and only after the whole
                    // chain is resolved.
                    enemy.GetHPContainer.Damage(GetFactoredDamage);
                }
                else
                {
                    EnemyShield shield = targetHit.collider.GetComponent<EnemyShield>();
                    if (shield != null && shield.IsActive)
                    {
                        shield.GetHPContainer.Damage(GetFactoredDamage);

                        Singleton<EffectManager>.Instance.ShowEffect(HitEffect, targetHit.point, Quaternion.identity);
                        AudioManager.Instance.PlaySound(HitSound);
                    }
                }
            }
            else
            {
                // With no enemy or shield in the path, the bolt runs to the boundary point.
                InstanceLightning lightning = Factory.Instantiate(LightningPrefabName, this.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer).GetComponent<InstanceLightning>();
                lightning.SetTwoPos(firePos, hit.point);
            }
        }
    }

    void SeekTarget(Enemy origin)
    {
        m_attackedTargets.Add(origin);
        // Takes the first collider in the circle that is a living, not yet struck enemy, so each
        // level of recursion adds one link; with a budget of 3, up to three extra enemies are hit.
        Collider2D[] hitColliderList = Physics2D.OverlapCircleAll(origin.transform.position, SeekExtraTargetsRadius, 1 << CommonValue.Layer_Enemy);
        foreach (Collider2D hitCollider in hitColliderList)
        {
            if(hitCollider != null)
            {
                Enemy enemy = hitCollider.GetComponent<Enemy>();
                if (enemy != null && enemy.IsAlive && !IsEnemyAttacked(enemy))
                {
                    InstanceLightning lightning = Factory.Instantiate(LightningPrefabName, this.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer).GetComponent<InstanceLightning>();
                    lightning.SetTwoPos(origin.transform.position, enemy.transform.position);

                    Singleton<EffectManager>.Instance.ShowEffect(HitEffect, hitCollider.transform.position, Quaternion.identity);

                    m_attackedTargets.Add(enemy);
                    m_findTargetCount -= 1;

                    if (m_findTargetCount > 0)
                    {
                        SeekTarget(enemy);
                    }


                    // Recursion runs before this damage, so deeper links are damaged first; with
                    // ExtraTargetDamageFactor 0.5, each link takes half the factored damage.
                    enemy.GetHPContainer.Damage(GetFactoredDamage * ExtraTargetDamageFactor);
                    break;
                }
            }
        }
    }

    bool IsEnemyAttacked(Enemy target)
    {
        return m_attackedTargets.Contains(target);
    }
}
