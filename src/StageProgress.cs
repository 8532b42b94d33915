/*
 * Holds the stage settings that drive spawning: StageSettingList picks the list for the current
 * mode, StageSetting groups a time limit with its waves, EnemyWave describes what to spawn and how
 * often, and EnemyWaveSetting decides from the current stage count whether a wave runs. A wave is
 * valid only when all its settings pass.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class StageProgress : MonoBehaviour
{
    //==============================
    //游戏阶段会进入决定怪物刷新
    
    public List<StageSetting> EasyStageSettingList;
    public List<StageSetting> NormalStageSettingList;
    public List<StageSetting> InsaneStageSettingList;
    public List<StageSetting> EndlessStageSettingList;
    public StageSetting SuivivalStageSetting;
    public StageSetting SuivivalStageSetting100;
    public StageSetting BonusStageSetting;
    public float MaxStagesToMaxDifficulty = 100;
    public int BonusStagePeriod = 3;
    public int BonusStageIndex = 1;
    /// <summary>
    /// With the defaults, period 3 and index 1, stages 1, 4, 7 and so on are bonus stages.
    /// </summary>
    public bool IsInBonusStage => Singleton<Difficulty>.Instance.GameStages % BonusStagePeriod == BonusStageIndex;

    private List<StageSetting> m_stageList;
    private List<StageSetting> m_survivalStageList;
    private List<StageSetting> m_stageBonusList = new List<StageSetting>();
    /// <summary>
    /// Each mode's list is built once and then cached. In survival mode the list holds one stage
    /// setting, swapped for the bonus list on bonus stages. Otherwise it is Easy, Normal and Insane
    /// joined in that order, so the index follows difficulty.
    /// </summary>
    public List<StageSetting> StageSettingList
    {
        get
        {
            if (Singleton<Difficulty>.Instance.IsSurvivalMode)
            {
                if (m_survivalStageList == null)
                {
                    m_survivalStageList = new List<StageSetting>();
                    m_survivalStageList.Add(SuivivalStageSetting100);
                    // The bonus list gets its entry in the same one-time step, so it is filled
                    // only once.
                    m_stageBonusList.Add(BonusStageSetting);
                }


                if (IsInBonusStage)
                    return m_stageBonusList;
                else
                    return m_survivalStageList;
            }
            else
            {
                // Once built, the joined list keeps its contents even if the three source lists
                // change later.
                if (m_stageList == null)
                {
                    m_stageList = new List<StageSetting>();
                    m_stageList.AddRange(EasyStageSettingList);
                    m_stageList.AddRange(NormalStageSettingList);
                    m_stageList.AddRange(InsaneStageSettingList);
                }
                return m_stageList;
            }
        }
    }
}

/// <summary>
/// 一个阶段, 包含一批波次
/// </summary>
[Serializable]
public class StageSetting
{
    public float TimeLimit;
    public List<EnemyWave> WaveList;
    public bool IsOverAfterKillBoss = true;
}
/// <summary>
/// 某个波次的设置
/// </summary>
[Serializable]
public class EnemyWave
{
    public string Comment;

    public List<EnemyWaveSetting> EnemyWaveSettingList;

    public bool IgnoreStagesPeriodFactor;

    public EnemyCreator.EBornSiteType BornSiteType;
    public float StartTime;
    public string WaveTitle;
    public AudioSet WaveWarnSound;
    public List<string> EnemyPrefabNameList;
    //这个波次的持续时间,超过这个时间就停止这个波次
    public float Duration = -1;
    //每次敌人刷新时间间隔
    public float Period = 3;

    public int Count = 1;

    public bool IsValid
    {
        get
        {
            // An empty setting list makes the wave valid.
            foreach (var cfg in EnemyWaveSettingList)
            {
                if (!cfg.IsValid)
                    return false;
            }
            return true;
        }
    }


    public Enemy CreateEnemy(Vector3 pos, Quaternion rot, Transform parent)
    {
        // The list needs at least one name, and each name is equally likely.
        var index = UnityEngine.Random.Range(0, EnemyPrefabNameList.Count);
        var prefabName = EnemyPrefabNameList[index];
        return Factory.Instantiate(prefabName, pos, rot, parent).GetComponent<Enemy>();
    }

    public Enemy CreateEnemy()
    {
        // Spawns at Vector3.one under the enemy layer; sites then move the enemy to its real spawn
        // point.
        return CreateEnemy(Vector3.one, Quaternion.identity, MainScene.Instance.LayerSetting.EnemyLayer);
    }
}

[Serializable]
public class EnemyWaveSetting
{
    public enum ECalculateType
    {
        None,
        Add,
        Multiple,
        Mod
    }
    public ECalculateType Calculate;
    public string Factor1;
    public enum ECompareType
    {
        True,
        Equal,
        GreaterOrEqualThan,
        SmallerOrEqualThan,
        BetweenOrEqual

    }
    public ECompareType Compare;
    public string Factor2;
    public bool IsValid
    {
        get
        {
            // The stage count goes through the calculation, then the comparison; e.g. Mod with
            // Factor1 "3" and Equal with Factor2 "1" pass on stages 1, 4 and 7.
            var calPare = GetCalculate(Singleton<Difficulty>.Instance.GameStages.ToString());
            return GetCompare(calPare);

        }
    }

    private string GetCalculate(string param)
    {
        switch (Calculate)
        {
            case ECalculateType.None:
                return param;
            case ECalculateType.Add:
                // Factors are parsed as integers, so a non-numeric factor throws, as does a Mod
                // factor of 0.
                return (int.Parse(param) + int.Parse(Factor1)).ToString();
            case ECalculateType.Multiple:
                return (int.Parse(param) * int.Parse(Factor1)).ToString();
            case ECalculateType.Mod:
                return (int.Parse(param) % int.Parse(Factor1)).ToString();
            default: return param;
        }
    }
    private bool GetCompare(string param)
    {
        switch (Compare)
        {
            case ECompareType.True:
                return true;
            case ECompareType.Equal:
                // Equal compares text, so Factor2 must be written exactly as the integer prints,
                // e.g. "1" and not "01".
                return param == Factor2;
            case ECompareType.GreaterOrEqualThan:
                return int.Parse(param) >= int.Parse(Factor2);
            case ECompareType.SmallerOrEqualThan:
                return int.Parse(param) <= int.Parse(Factor2);
            case ECompareType.BetweenOrEqual:
                // Factor2 takes the form min|max with both ends included, e.g. "2|5" passes 2
                // through 5.
                var factoryArr=Factor2.Split('|');
                var minValue=int.Parse(factoryArr[0]);
                var maxValue=int.Parse(factoryArr[1]);
                var paramValue=int.Parse(param);
                return paramValue>=minValue && paramValue<=maxValue;
            default: return true;
        }
    }
}
