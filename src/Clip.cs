/*
 * Tracks a launcher's ammo against a maximum built from a base, a fixed bonus set on spawn and a
 * level bonus. Every change goes through SetClip, which clamps to 0..maximum and assigns
 * CurrentClip. That setter raises EventOnClipChanged and then starts or stops a refill coroutine,
 * which adds one round per period while the clip is below maximum.
 */
using UnityEngine;
using System.Collections;

public class Clip : MonoBehaviour
{
    public int MaxClip;
    public float AutoReloadPeriod = 2.2f;

    private int m_currentClip;
    public GameEventArg3<int, int, int> EventOnClipChanged = new GameEventArg3<int, int, int>();
    Coroutine m_autoReloadCoroutine = null;
    private int m_extraClipFromDifficulty;
    private int m_extraClipFromLevel;
    private float m_reloadPeriodFactor;

    public float ReloadPeriodFactor
    {
        get
        {
            return m_reloadPeriodFactor;
        }

        set
        {
            m_reloadPeriodFactor = value;
        }
    }

    public int CurrentClip
    {
        get
        {
            return m_currentClip;
        }
        set
        {
            // The delta is taken before storing, so listeners get the change, the new count and
            // the maximum; e.g. going from 5 to 3 reports -2.
            int delta = value - CurrentClip;
            m_currentClip = value;

            EventOnClipChanged.Invoke(delta, CurrentClip, GetMaxClipSize);

            CheckAutoReload();
        }
    }

    public bool IsAnyClipRemaining(int clipConsume)
    {
        return CurrentClip >= clipConsume;
    }

    public bool IsClipFull
    {
        get
        {
            return m_currentClip >= GetMaxClipSize;
        }
    }

    public int GetMaxClipSize
    {
        get
        {
            // With MaxClip 10 and the 4 set in OnSpawned, the maximum is 14 before any level
            // bonus.
            return MaxClip + m_extraClipFromDifficulty + m_extraClipFromLevel;
        }
    }

    void OnSpawned()
    {
        m_extraClipFromDifficulty = 4;
    }

    private void CheckAutoReload()
    {
        if(IsClipFull)
        {
            if(m_autoReloadCoroutine != null)
            {
                StopCoroutine(m_autoReloadCoroutine);
            }
            m_autoReloadCoroutine = null;
        }
        else
        {
            if(m_autoReloadCoroutine == null)
            {
                m_autoReloadCoroutine = StartCoroutine(AutoReload());             
            }
        }
    }

    public void Init()
    {
        Recover();
    }

    private IEnumerator AutoReload()
    {
        while(true)
        {
            float stageBonusFactor = MainScene.Instance.StageProgress.IsInBonusStage ? 0.1f : 1;

            // With AutoReloadPeriod 2.2 and ReloadPeriodFactor 0.5 the wait is 1.1 seconds, or
            // 0.11 in a bonus stage; a factor of 1 or more gives 0, so a round is added every
            // frame.
            float time = AutoReloadPeriod * Mathf.Clamp01(1 - ReloadPeriodFactor) * stageBonusFactor;

            if(time > 0)
            {
                yield return new WaitForSeconds(time);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            AddClip(1);
        }
    }

    public void SetClip(int clip)
    {
        CurrentClip = Mathf.Clamp(clip, 0, GetMaxClipSize);
    }

    public void AddClip(int delta)
    {
        SetClip(CurrentClip + delta);
    }

    public void ReduceClip(int delta)
    {
        SetClip(CurrentClip - delta);
    }

    public void Recover()
    {
        SetClip(GetMaxClipSize);
    }

    public void ClearExtraClip()
    {
        SetExtraClip(0);
    }

    public void SetExtraClip(int clip)
    {
        m_extraClipFromLevel = clip;
        // The current count is not re-clamped here, so it can stay above a lowered maximum until
        // the next SetClip.
        CheckAutoReload();
    }

    public void AddExtraClip(int delta)
    {
        SetExtraClip(m_extraClipFromLevel + delta);
    }

    public void ReduceExtraClip(int delta)
    {
        SetExtraClip(m_extraClipFromLevel - delta);
    }
}
