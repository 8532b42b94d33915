/*
 * Tracks experience, a kill-stack combo count and a level. Setting EXP fires a change event and
 * runs CheckLevel, which raises the level through every LevelUpEXPList threshold the new EXP
 * reaches. The kill stack multiplies gained EXP when asked. Update drains the stack one step at a
 * time once no kill has been added for a while. Init resets all three and must run before use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EXPContainer : MonoBehaviour
{
    public AudioSet LevelUPSound;
    public AudioSet LevelUPSound2;

    /// <summary>
    /// Entry i holds the EXP needed to go from level i to level i+1.
    /// </summary>
    public List<LevelUpSetting> LevelUpEXPList;
    public GameEventArg2<EXPContainer, float> EventOnEXPChanged = new GameEventArg2<EXPContainer, float>();
    public GameEventArg1<EXPContainer> EventOnKillStackChanged = new GameEventArg1<EXPContainer>();
    public GameEventArg3<EXPContainer, LevelUpSetting, int> EventOnLevelUP = new GameEventArg3<EXPContainer, LevelUpSetting, int>();
    
    public float MaxWaitKillStackDuration = 4f;
    public float KillStackReductionPS = 10f; // 殺戮疊數多久掉一次 = 1/KillStackReductionPS 秒
    public string LevelUPEffectPrefabName = "LevelUP";
    public float LevelUPSound2Delay = 0.5f;
    //---------------------------------
    private float m_exp;
    /// <summary>
    /// Counts down; at or below zero, the kill stack starts to drain.
    /// </summary>
    private float m_killStackWaitTimer;
    private int m_killStack;
    private int m_level;

    public float EXP
    {
        get
        {
            return m_exp;
        }
        set
        {
            float deltaEXP = value - m_exp;
            m_exp = value;
            // The event gets the change, not the new total, and fires before any level-up events.
            EventOnEXPChanged.Invoke(this, deltaEXP);
            CheckLevel();
        }
    }
    public int KillStack
    {
        get
        {
            return m_killStack;
        }
        set
        {
            m_killStack = value;
            EventOnKillStackChanged.Invoke(this);
        }
    }


    public void Init()
    {
        // The first grace period scales with difficulty: 4 seconds at difficulty 1 gives 8.
        // m_level is reset before SetEXP(0), so an entry needing 0 EXP levels up here at once.
        m_killStackWaitTimer = MaxWaitKillStackDuration * ( Singleton<Difficulty>.Instance.GameDifficulty + 1 );
        m_level = 0;
        SetEXP(0);
        SetKillStack(0);
    }
    private void Update()
    {
        m_killStackWaitTimer -= Time.deltaTime;
        if(m_killStackWaitTimer <= 0f)
        {
            // Drops one stack each time the timer falls 1/KillStackReductionPS below zero, then
            // restarts it from zero. At 10 per second, a stack of 5 empties in about half a
            // second.
            if(m_killStack > 0 && m_killStackWaitTimer <= -1f/KillStackReductionPS)
            {
                m_killStackWaitTimer = 0f;
                ReduceKillStack(1);
            }
        }
    }
    private void CheckLevel()
    {
        if (m_level < LevelUpEXPList.Count)
        {
            // Searches from the top for the highest threshold reached; the level never goes down
            // when EXP is reduced.
            for (int iLevel = LevelUpEXPList.Count - 1; iLevel >= m_level; --iLevel)
            {
                if (LevelUpEXPList[iLevel].NeedEXP <= EXP)
                {
                    for (int upLevel = m_level; upLevel <= iLevel; upLevel++) // 升級到最高等級
                    {
                        // Levels are granted one by one, each with its own event, effect and
                        // sounds. At level 0 with thresholds 10, 30 and 60 and EXP 35, this calls
                        // LevelUP for entries 0 and 1 and ends at level 2.
                        LevelUP(upLevel, LevelUpEXPList[upLevel]);
                    }
                    break;
                }
            }
        }
    }
    public void LevelUP(int levelIndex, LevelUpSetting level)
    {
        // The stored level is one past the entry index, and the event receives that new level.
        m_level = levelIndex + 1;
        EventOnLevelUP.Invoke(this, level, m_level);
        Singleton<EffectManager>.Instance.ShowEffect(LevelUPEffectPrefabName, transform.position, Quaternion.identity);
        StartCoroutine( PlayLevelUPSounds() );
    }
    private IEnumerator PlayLevelUPSounds()
    {
        AudioManager.Instance.PlaySound(LevelUPSound);
        
        yield return new WaitForSeconds(LevelUPSound2Delay);
        AudioManager.Instance.PlaySound(LevelUPSound2);
    }

    private float GetEXPWithKillStack(float exp)
    {
        // A stack of 3 turns 5 EXP into 15; a stack of 0 yields none.
        return exp * m_killStack;
    }

    public void SetEXP(float exp)
    {
        EXP = exp;
    }
    public float AddEXP(float deltaEXP, bool isWithKillStack)
    {
        float result = deltaEXP;
        if(isWithKillStack)
        {
            result = GetEXPWithKillStack(deltaEXP);
        }
        SetEXP(EXP+result);
        return result;
    }
    public float ReduceEXP(float deltaEXP, bool isWithKillStack)
    {
        float result = deltaEXP;
        if(isWithKillStack)
        {
            result = GetEXPWithKillStack(deltaEXP);
        }
        SetEXP(EXP-result);
        return result;
    }
    public void SetKillStack(int stack)
    {
        KillStack = stack;
    }
    public void AddKillStack(int delta)
    {
        SetKillStack(KillStack + delta);
        // Each added kill resets the wait to the unscaled MaxWaitKillStackDuration; only Init
        // multiplies it by difficulty.
        m_killStackWaitTimer = MaxWaitKillStackDuration;
    }
    public void ReduceKillStack(int delta)
    {
        SetKillStack(KillStack - delta);
    }
}
[System.Serializable]
public class LevelUpSetting
{
    public float NeedEXP;
}
