/*
 * Lives as a child of a Bullet and turns each enemy its TargetScanner finds into a Lightning link,
 * damaging shocked enemies at the bullet's factored damage per second. The launcher decides how
 * many enemies may be held, and the glowing body and scan radius grow with that count. Spawning
 * resets everything to one target. Links are stored by enemy, so a target that leaves or dies has
 * its link destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TargetScanner))]
public class LightningBall : MonoBehaviour {

    public string LightningPrefabName;
    /// <summary>
    /// 發現目標時發出的聲音
    /// </summary>
    public AudioSet FindTargetSound;
    /// <summary>
    /// 搜尋目標數量 * Level = 掃描目標數量
    /// </summary>
    public int FindTargetCountByLauncherPerLevelFactor = 1;
    protected Bullet m_bullet;
    protected TargetScanner m_targetScanner;
    protected Dictionary<Enemy, Lightning> m_enemyLightningDict = new Dictionary<Enemy, Lightning>();

    public Bullet MasterBullet
    {
        get
        {
            return m_bullet;
        }
    }

    void Awake()
    {
        // The parent must carry a Bullet. Subscribing here makes OnFire run whenever that bullet
        // raises EventOnFire.
        m_bullet = transform.parent.GetComponent<Bullet>();
        m_bullet.EventOnFire.AddListener(OnFire);

        m_targetScanner = gameObject.GetComponent<TargetScanner>();
        m_targetScanner.EventOnFindEnemy.AddListener(OnFindEnemy);
        m_targetScanner.EventOnRemoveEnemy.AddListener(OnRemoveEnemy);
    }

    void OnSpawned()
    {
        m_enemyLightningDict.Clear();

        m_targetScanner.FindTargetsCount = 1;
        // These values match what OnFire computes for a count of one.
        transform.parent.Find("body").localScale = Vector3.one * 0.6f;
        m_targetScanner.GetComponent<CircleCollider2D>().radius = 3f;
    }

    void OnFire(Launcher launcher)
    {
        int maxFindTargetCount = 1;
        SplashLauncher splashLauncher = launcher as SplashLauncher;
        if (splashLauncher != null)
        {
            // For example, five bullets with a factor of 1 gives five targets, a body scale of 0.6
            // + 0.4 = 1.0 and a scan radius of 3 + 2 = 5.
            maxFindTargetCount = splashLauncher.BulletCount * FindTargetCountByLauncherPerLevelFactor;
        }
        m_targetScanner.FindTargetsCount = maxFindTargetCount;
        transform.parent.Find("body").localScale = Vector3.one * (0.6f + 0.1f * (maxFindTargetCount - 1));
        m_targetScanner.GetComponent<CircleCollider2D>().radius = 3f + 0.5f * (maxFindTargetCount - 1);
    }

    void OnFindEnemy(Enemy enemy)
    {
        Lightning lightning = Factory.Instantiate(LightningPrefabName, Vector3.zero, Quaternion.identity, MainScene.Instance.LayerSetting.BulletLayer).GetComponent<Lightning>();
        lightning.EventOnShockEnemy.AddListener(OnShockEnemy);
        // Dictionary.Add throws on a repeated key. The scanner reports an enemy only when it is
        // not already held.
        m_enemyLightningDict.Add(enemy, lightning);
        lightning.SetMaster(this);
        lightning.SetTarget(enemy);

        AudioManager.Instance.PlaySound(FindTargetSound);
    }
    void OnRemoveEnemy(Enemy enemy)
    {
        if(m_enemyLightningDict.ContainsKey(enemy))
        {
            // Destroys the link before dropping the entry, unlike RemoveLightning, which only
            // drops the entry.
            m_enemyLightningDict[enemy].Destroy();
            m_enemyLightningDict.Remove(enemy);
        }
    }
    public void RemoveLightning(Enemy enemy)
    {
        m_enemyLightningDict.Remove(enemy);
    }
    void OnShockEnemy(Enemy enemy)
    {
        // Multiplying by frame time turns the factored damage into a per-second rate when the
        // event fires once per frame.
        enemy.GetHPContainer.Damage(m_bullet.GetFactoredDamage * Time.deltaTime);
    }

}
