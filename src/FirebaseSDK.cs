/*
 * Sends the same gameplay statistics as its UMengSDK base to Firebase Analytics, guarded by a
 * dependency check made once in Awake. It reuses the base's event names, key dictionary, SendEvent
 * and quit hook, and replaces only the startup, the two button listeners and the upload.
 */
using UnityEngine;
using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine.Events;

public class FirebaseSDK : UMengSDK
{
    bool m_isOK;

    /// <summary>
    /// Base Awake is not called, so the Umeng start call and the base class's static instance
    /// assignment do not run for this component.
    /// </summary>
    protected override void Awake()
    {
        m_isOK = Firebase.FirebaseApp.CheckDependencies() == Firebase.DependencyStatus.Available;

        InitEventDict();
        InitEvent();
    }

    protected override void InitEvent()
    {
        Singleton<GameEvent>.Instance.GameEvent_UIClickStoryBtn.AddListener(delegate ()
        {
            if (m_isOK)
            {
                FirebaseAnalytics.LogEvent(UMeng_Event_ClickStoryModeBtn);
            }
        });
        Singleton<GameEvent>.Instance.GameEvent_UIClickSurvivalBtn.AddListener(delegate ()
        {
            if (m_isOK)
            {
                FirebaseAnalytics.LogEvent(UMeng_Event_ClickSurvivalModeBtn);
            }
        });
        Singleton<GameEvent>.Instance.GameEvent_SDK_SendEvent.AddListener(SendEvent);

        Application.wantsToQuit += OnApplicationWantsToQuit;
    }

    protected override void Upload()
    {
        if (m_isOK)
        {
            // Each dictionary entry becomes a string Parameter, so all seven keys go out together
            // as one event.
            var paramsList = new List<Parameter>();
            foreach (var keyValue in m_eventDict)
            {
                paramsList.Add(new Parameter(keyValue.Key, keyValue.Value));
            }
            // Here the event name is chosen by the survival-mode flag.
            if (!Singleton<Difficulty>.Instance.IsSurvivalMode)
            {
                FirebaseAnalytics.LogEvent(UMeng_Event_StoryData, paramsList.ToArray());
            }
            else
            {
                FirebaseAnalytics.LogEvent(UMeng_Event_SurvivalData, paramsList.ToArray());
            }
        }
    }
}
