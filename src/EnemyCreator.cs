/*
 * Runs one stage at a time: StartCreateEnemy sets the timer to the stage's time limit and starts
 * one coroutine per wave whose conditions hold, and each wave spawns enemies and hands them to the
 * EnemySite matching its born-site type. Update counts the timer down and raises the stage-clear
 * event once the timer has run out and the enemy list, fed by Enemy spawn and despawn, is empty.
 * StopCreateEnemy and BossDie cut the waves short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

////目前设定 敌人创建者一关同时只能创建一批怪
public class EnemyCreator : MonoBehaviour
{
    public enum EBornSiteType
    {
        RandomCircle,
        NearLine,
        Orbital,
        FarLine,
        RandomCircleBlink,
        StasisCircle
    }
    /// <summary>
    /// Static multiplier on every wave's wait between batches, shared by all creators; 1.2 makes
    /// waves refresh 20% slower.
    /// </summary>
    public static float PeriodFactor = 1;
    public RandomCircleSite RandomCircleSite;
    public NearLineSite NearLineSite;
    public OrbitalSite OrbitalSite;
    public FarLineSite FarLineSite;
    public RandomCircleBlinkSite RandomCircleBlinkSite;
    public StasisCircleSite StasisCircleSite;

    private float m_timer;
    private StageSetting m_stage;
    private bool m_isInStage; //已经在一关的状态
    public bool IsStageTimeClear => m_timer <= 0;

    public bool IsAllEnemiesDie => m_allEnemiesList.Count <= 0; //场上没有剩余怪物

    public bool IsStageClear => IsStageTimeClear && IsAllEnemiesDie;

    private List<UnityEngine.Coroutine> m_createEnemyCoroutineList = new List<Coroutine>();
    private List<Enemy> m_allEnemiesList = new List<Enemy>();
    public List<Enemy> GetAllEnemies => m_allEnemiesList;

    public StageSetting GetCurrentStage=> m_stage;

   public bool IsInStage=>m_isInStage;

    public void StartCreateEnemy(StageSetting stage)
    {
        // The stage is stored before StopCreateEnemy because its SetTimer(0) reads the current
        // stage's time limit.
        m_stage = stage;
        StopCreateEnemy();
        m_isInStage = true;

        PeriodFactor = 1;
        // On stage 0 of a save whose main menu count is at least 3, waits between batches grow by
        // 1.2.
        if (Singleton<Difficulty>.Instance.GameStages == 0)
        {
            var gamaData = Singleton<PlayerSave>.Instance.GetGameSaveData();
            if (gamaData.MainMenuCount >= 3)
            {
                PeriodFactor = 1.2f;
            }
        }
        StartStage();
    }

    public void StopCreateEnemy()
    {
        foreach (var c in m_createEnemyCoroutineList)
        {
            if (c != null)
                StopCoroutine(c);
        }
        m_createEnemyCoroutineList.Clear();
        SetTimer(0);
        m_isInStage = false;
    }

    //当boss死亡的时候调用
    public void BossDie()
    {
        if (MainScene.Instance.CurrentPlayer == null)
        {//游戏结束时
            return;
        }
        StopCreateEnemy();
        // Waves stop and the timer is zeroed, but the flag stays on, so Update clears the stage as
        // soon as the remaining enemies are gone.
        m_isInStage = true;

    }

    #region Unity生命周期
    private void Awake()
    {

    }
    private void Update()
    {
         if(m_timer>0)
            {
                SetTimer(m_timer-Time.deltaTime);
            }
        if (m_isInStage && IsStageClear)
        {
            StageClear();
        }
    }



    #endregion

    #region logic
    #endregion

    private void SetTimer(float time)
    {
        m_timer = time;
        // Broadcasts elapsed and total time, e.g. a limit of 60 with 45 left sends 15 and 60; the
        // last frame's subtraction can leave the timer just below zero.
        Singleton<GameEvent>.Instance.GameEvent_StageTimerUpdate.Invoke(GetCurrentStage.TimeLimit-m_timer,GetCurrentStage.TimeLimit);
        
    }

    private void StartStage()
    {
        SetTimer(GetCurrentStage.TimeLimit);
        m_allEnemiesList.Clear();
        foreach (var w in GetCurrentStage.WaveList)
        {
            // Wave conditions are checked once here, against the stage count at stage start.
            if (!w.IsValid)
                continue;
            m_createEnemyCoroutineList.Add(StartCoroutine(StartWave(w)));
        }
    }

    private void StageClear()
    {
        m_isInStage = false;
        Singleton<GameEvent>.Instance.GameEvent_StageClear.Invoke();
    }

    private IEnumerator StartWave(EnemyWave wave)
    {
        if (wave.StartTime > 0)
            yield return new WaitForSeconds(wave.StartTime);
        float startTime = Time.time;
        Singleton<GameEvent>.Instance.GameEvent_StageWaveComing.Invoke(wave);
        // Each pass spawns one batch; the wave ends when the stage timer runs out, when a positive
        // Duration has passed since the wave began, or after one batch when Duration is 0, while
        // the default of -1 repeats until the timer ends.
        while (!IsStageTimeClear)
        {
            if (wave.Duration > 0 && Time.time > startTime + wave.Duration) //如果波次超过这个时间就退出
                break;
            //=====一.生成一个怪============

            for (int i = 0; i < wave.Count; i++)
            {
                // Each enemy is created, then handed to the site for its born-site type, which
                // positions it, gives it a mover and plays its show effect.
                var e = wave.CreateEnemy();
                if (wave.BornSiteType == EBornSiteType.RandomCircle)
                {
                    RandomCircleSite.GiveEnemyMover(e);
                }
                else if (wave.BornSiteType == EBornSiteType.NearLine)
                {
                    NearLineSite.GiveEnemyMover(e);
                }
                else if (wave.BornSiteType == EBornSiteType.Orbital)
                {
                    OrbitalSite.GiveEnemyMover(e);
                }
                else if (wave.BornSiteType == EBornSiteType.FarLine)
                {
                    FarLineSite.GiveEnemyMover(e);
                }
                else if (wave.BornSiteType == EBornSiteType.RandomCircleBlink)
                {
                    RandomCircleBlinkSite.GiveEnemyMover(e);
                }
                else if (wave.BornSiteType == EBornSiteType.StasisCircle)
                {
                    StasisCircleSite.GiveEnemyMover(e);
                }
            }
            //=====================

            //==============
            if (Mathf.Approximately(wave.Duration, 0))
            {//如果这个波次标记为一次,就只刷一次
                break;
            }
            float factor = 1;
            if (!wave.IgnoreStagesPeriodFactor)
                factor = 1f - Singleton<Difficulty>.Instance.GameStages * Singleton<Difficulty>.Instance.GameStages / MainScene.Instance.MaxStagesToTopEnemyRefreshRate;
            // The wait is at least a tenth of the period: with Period 3, factor 0.5 and
            // PeriodFactor 1.2 it waits 1.8 s, and a factor at or below 0 still waits 0.3 s.
            yield return new WaitForSeconds(Mathf.Clamp(wave.Period * factor * PeriodFactor, wave.Period * 0.1f, 999999));
        }


    }

    private void OnEnemyDie(Enemy enemy)
    {
        m_allEnemiesList.Remove(enemy);
    }

    public void RemoveEnemy(Enemy enemy)
    {
        m_allEnemiesList.Remove(enemy);
    }
    public void AddEnemy(Enemy enemy)
    {
        m_allEnemiesList.Add(enemy);
    }
}
