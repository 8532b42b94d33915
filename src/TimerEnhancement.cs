/*
 * Runs OnTrigger from a coroutine hosted on the player, once every m_timer seconds while
 * m_isTriggered is false. Non-repeating subclasses set that flag on each trigger, so the loop
 * idles one frame at a time until a subclass clears it. Repeating ones fire every period.
 * OnDestroy stops the coroutine on the same player.
 */
using System.Collections;
using UnityEngine;

public abstract class TimerEnhancement : PeriodicEnhancement
{    
    protected bool m_isRepeat;
    protected bool m_isTriggered;
    protected float m_timer = 1;
    protected Coroutine m_timerCoroutine;

    protected TimerEnhancement()
    {
    }

    protected override void OnTrigger()
    {
        // Only a non-repeating enhancement latches, which pauses the timer loop.
        if (!m_isRepeat)
        {
            m_isTriggered = true;
        }
    }

    protected override void OnStart()
    {
        // The coroutine lives on the player, so it stops when that GameObject is deactivated or
        // destroyed.
        m_timerCoroutine = m_master.StartCoroutine(StartTimer());
    }

    protected virtual IEnumerator StartTimer()
    {
        while (true)
        {
            if (!m_isTriggered)
            {
                // The wait comes before the trigger, so each period ends with a fire.
                yield return new WaitForSeconds(m_timer);
                OnTrigger();
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    protected override void OnDestroy()
    {
        if(m_timerCoroutine!=null)
        {
            m_master.StopCoroutine(m_timerCoroutine);
        }
    }
}
