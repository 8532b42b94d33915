/*
 * Wraps a rewarded video ad. Awake initialises the SDK and sets the static instance, and Start
 * registers callbacks and schedules the first load. ShowAd records which reward the caller wants
 * and its arguments. The reward callback only sets a flag; the close callback turns that flag into
 * game events and then schedules the next load. Automatic reloads wait one real-time second in a
 * coroutine run on MainScene.
 */
using UnityEngine;
using System.Collections;

public class HippoSDK : MonoBehaviour
{
    public enum ERewardType
    {
        Recover,
        MoneyTimes,
    }

    static HippoSDK s_instance;
    public static string LogInfo = string.Empty;

    public static HippoSDK Instance
    {
        get { return s_instance; }
    }

    public bool IsAdLoaded
    {
        get { return m_isAdLoaded; }
    }

    HippoVideoAd m_hippoVideo;
    bool m_isAdLoaded;

    ERewardType m_currentRewardType;
    object[] m_params;
    bool m_isGetReward;

    void Awake()
    {
        s_instance = this;
        HippoSdk.init("YOUR_HIPPO_APP_ID", "YOUR_HIPPO_APP_SECRET", HippoSdk.CHANNEL_GP);
    }

    void Start()
    {
        m_hippoVideo = HippoVideoAd.getInstance("YOUR_REWARDED_AD_UNIT_ID");
        m_hippoVideo.CallBack_AdReward = GetReward;
        m_hippoVideo.CallBack_AdClose = OnADClose;
        m_hippoVideo.CallBack_AdLoad = delegate ()
        {
            Debug.Log("hippo_sdk adload");
            Logger.LoggerStr.AppendLine("hippo_sdk adload");
            m_isAdLoaded = true;
        };
        m_hippoVideo.CallBack_AdError = delegate (int errorCode, string errorMessage)
        {
            Debug.Log("hippo_sdk aderror");
            Logger.LoggerStr.AppendLine("hippo_sdk aderror");
            m_isAdLoaded = false;
            // A failed load is retried after the same one-second delay.
            MainScene.Instance.StartCoroutine(Co_DelayLoad());
        };
        m_hippoVideo.registCallBack();

        MainScene.Instance.StartCoroutine(Co_DelayLoad());
    }

    public void LoadAd()
    {
        m_isAdLoaded = false;
        Logger.LoggerStr.AppendLine("hippo_sdk loading");
        m_hippoVideo.loadAd();
    }

    /// <summary>
    /// For MoneyTimes, args must hold a boxed int at index 0 because OnADClose unboxes it with
    /// (int). For example, ShowAd(ERewardType.MoneyTimes, 3) later invokes GameEvent_MoneyTimes
    /// with 3.
    /// </summary>
    public void ShowAd(ERewardType rewardType, params object[] args)
    {
        m_currentRewardType = rewardType;
        m_params = args;
        m_isGetReward = false;
        m_hippoVideo.showAd();
    }

    /// <summary>
    /// The SDK calls this when the reward is earned. It only marks the outcome; acting on it waits
    /// for the close callback.
    /// </summary>
    public void GetReward()
    {
        m_isGetReward = true;
    }

    /// <summary>
    /// If the ad closes without a reward, no event fires; either way the next ad is loaded.
    /// </summary>
    void OnADClose()
    {
        if (m_isGetReward)
        {
            Singleton<GameEvent>.Instance.GameEvent_AdComplete.Invoke();
            Logger.LoggerStr.AppendLine(m_currentRewardType.ToString());

            switch (m_currentRewardType)
            {
                case ERewardType.Recover:
                    Singleton<GameEvent>.Instance.GameEvent_Recover.Invoke();
                    break;
                case ERewardType.MoneyTimes:
                    Logger.LoggerStr.AppendLine(m_params.Length.ToString());
                    Singleton<GameEvent>.Instance.GameEvent_MoneyTimes.Invoke((int)m_params[0]);
                    break;
            }
        }

        MainScene.Instance.StartCoroutine(Co_DelayLoad());
    }

    IEnumerator Co_DelayLoad()
    {
        m_isAdLoaded = false;
        // This is a real-time wait, so the reload still happens while Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(1);
        LoadAd();
    }
}
