/*
 * A boss that spawns enemies at its summon points on a timer. CheckIn shows the entrance effect
 * and starts two coroutines. Show keeps the boss away for a short delay, then puts it back with
 * fresh trails. StartSummon endlessly spawns one random enemy per child of SummonSite every
 * SummonPeriod seconds. Death plays CarrierSetting's small explosions, then a large explosion, a
 * camera shake and a sound, and finally Boss's removal with its stage-end check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossCarrier : Boss
{
    public CarrierSetting CarrierSetting;
    /// <summary>
    /// Each child of this transform is one spawn point, so adding children adds enemies to each
    /// wave.
    /// </summary>
    protected Transform m_summonSite;
    /// <summary>
    /// Parent of the TrailRenderers that Show clears.
    /// </summary>
    protected Transform m_trailTran;
    protected override void Awake()
    {
        base.Awake();
        m_summonSite = transform.Find("SummonSite");
        m_trailTran = transform.Find("body/trail");
    }
    public override void CheckIn()
    {
        Singleton<EffectManager>.Instance.ShowEffect(ShowEffect, transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.EffectLayer);
        AudioManager.Instance.PlaySound(ShowSound);
        // The summon loop runs until the object is disabled or despawned.
        StartCoroutine(Show());
        StartCoroutine(StartSummon());
    }
    private IEnumerator Show()      // 顯示的方法
    {
        // Trails are cleared and disabled first so that the jump away is not drawn as a streak.
        foreach (var trail in m_trailTran.GetComponentsInChildren<TrailRenderer>())
        {
            trail.Clear();
            trail.enabled = false;
        }
        // Parks the boss at (100, 0, 0) for ShowDelayAfterShowEffect seconds so that it appears
        // only after the entrance effect, then restores the saved position.
        Vector3 currentPos = transform.position;
        transform.position = new Vector3(100f, 0f, 0f);
        yield return new WaitForSeconds(CarrierSetting.ShowDelayAfterShowEffect);
        transform.position = currentPos;
        // Re-aligns the boss's up direction through its EnemyMover once it is back.
        gameObject.GetComponent<EnemyMover>().CorrectUpDirect();
        foreach (var trail in m_trailTran.GetComponentsInChildren<TrailRenderer>())
        {
            // Cleared again before re-enabling so that the trail starts fresh at the restored
            // position.
            trail.Clear();
            trail.enabled = true;
        }
    }
    private IEnumerator StartSummon()
    {
        while (true)
        {
            // The wait comes first, so the first wave appears SummonPeriod seconds after CheckIn,
            // 8 by default.
            yield return new WaitForSeconds(CarrierSetting.SummonPeriod);
            for (int i = 0; i < m_summonSite.transform.childCount; i++)
            {
                SummonEnemy(m_summonSite.transform.GetChild(i));
            }
        }
    }
    private void SummonEnemy(Transform siteTran)
    {
        string prefabName = CarrierSetting.GetRandomEnemy();
        var enemy = Factory.Instantiate(prefabName, siteTran.position, Quaternion.identity,  MainScene.Instance.LayerSetting.EnemyLayer).GetComponent<Enemy>();
        // Each summoned enemy gets an added FollowPlayerMover component.
        enemy.gameObject.AddComponent<FollowPlayerMover>();
        Singleton<EffectManager>.Instance.ShowEffect(CarrierSetting.SummonEffect, siteTran.position, Quaternion.identity);
        AudioManager.Instance.PlaySound(CarrierSetting.SummonSound);
    }
    /// <summary>
    /// Empty so that removal waits for the end of the death sequence.
    /// </summary>
    protected override void DestroyByFactory()
    {
        
    }
    protected override void PlayDieEffectAndSound()
    {
        StartCoroutine( StartPlayDieEffectAndSound() );
    }
    private IEnumerator StartPlayDieEffectAndSound()
    {
        // With the defaults, seven small blasts 0.2 seconds apart take about 1.4 seconds before
        // the large one.
        yield return StartCoroutine( CarrierSetting.StartPlaySmallExplosionEffect(transform) );

        var effect = Singleton<EffectManager>.Instance.ShowEffect(ExplosionEffectPrefabName, transform.position, Quaternion.identity);
        Vector3 playerPos = MainScene.Instance.CurrentPlayer != null ? MainScene.Instance.CurrentPlayer.transform.position : Vector3.zero;
        // The large explosion faces away from the player, or away from the world origin when there
        // is no player.
        if (effect != null)
            effect.transform.up = - (playerPos-transform.position).normalized;

        MainScene.Instance.ShakeCamera.ShakeOnce(4f, 10f, 0.1f, 0.5f, new Vector3(0.15f, 0.15f, 0.15f), new Vector3(1, 1, 1));
        AudioManager.Instance.PlaySound(DieSound);
        base.DestroyByFactory();
    }
}
[System.Serializable]
public class CarrierSetting
{
    public List<string> RandomSummonEnemiesList;
    public string SummonEffect;
    public AudioSet SummonSound;
    public string SmallExplosionEffect;
    public AudioSet SmallExplosionSound;
    public float ShowDelayAfterShowEffect = 1f;
    public float SummonPeriod = 8f;
    public int SmallExplosionCount = 7;
    public float SmallExplosionPeriod = 0.2f;
    public float SmallExplosionRandomRadius = 2f;

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so a list of 3 yields index 0, 1 or 2 with
    /// equal chance. The list must hold at least one name.
    /// </summary>
    public string GetRandomEnemy()
    {
        return RandomSummonEnemiesList[UnityEngine.Random.Range(0, RandomSummonEnemiesList.Count)];
    }
    public IEnumerator StartPlaySmallExplosionEffect(Transform tran)
    {
        int counter = SmallExplosionCount;
        while (counter --> 0)
        {
            Vector3 rndPos = Random.insideUnitCircle*SmallExplosionRandomRadius;
            var go = Singleton<EffectManager>.Instance.ShowEffect(SmallExplosionEffect, rndPos + tran.position, Quaternion.identity);
            if(MainScene.Instance.CurrentPlayer != null)
            {
                go.transform.up = go.transform.position - MainScene.Instance.CurrentPlayer.transform.position;
            }
            AudioManager.Instance.PlaySound(SmallExplosionSound);
            yield return new WaitForSeconds(SmallExplosionPeriod);
        }
    }
}
