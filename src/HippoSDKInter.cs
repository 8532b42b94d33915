/*
 * Manages an interstitial ad that reports ready only from stage 5 upward, once loaded, and after a
 * 25-second cooldown following the last close. Callbacks set the loaded flag, retry failed loads
 * and restart the cooldown, and Update counts it down.
 */
using UnityEngine;
using System.Collections;

public class HippoSDKInter : MonoBehaviour
{
    public static HippoSDKInter Instance;

    public bool IsReady
    {
        get
        {
            return Singleton<Difficulty>.Instance.GameStages >= 5 && m_isLoaded && m_timer <= 0;
        }
    }

    HippoInterstitialAd m_interAD;
    bool m_isLoaded;
    float m_timer;

    void Awake()
    {
        Instance = this;
        m_timer = 0;
    }

    void Start()
    {
        m_interAD = new HippoInterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
        m_interAD.CallBack_AdLoad = delegate ()
        {
            Debug.Log("hippo_sdk interad load");
            m_isLoaded = true;
        };
        m_interAD.CallBack_AdError = delegate (int errorCode, string errorMessage)
        {
            Debug.Log("hippo_sdk interad error");
            m_isLoaded = false;
            MainScene.Instance.StartCoroutine(Co_DelayLoad());
        };
        m_interAD.CallBack_AdClose = delegate ()
        {
            Singleton<GameEvent>.Instance.GameEvent_InterADClose.Invoke();
            m_timer = 25;

            MainScene.Instance.StartCoroutine(Co_DelayLoad());
        };
        m_interAD.registCallBack();

        MainScene.Instance.StartCoroutine(Co_DelayLoad());
    }

    IEnumerator Co_DelayLoad()
    {
        m_isLoaded = false;
        // Both this wait and the Update countdown use scaled game time, so with Time.timeScale at
        // zero neither the reload nor the cooldown advances.
        yield return new WaitForSeconds(1);
        m_interAD.loadAd();
    }

    /// <summary>
    /// Does not consult IsReady; checking readiness is left to the caller.
    /// </summary>
    public void ShowInterAD()
    {
        m_isLoaded = false;
        m_interAD.showAd();
    }

    void Update()
    {
        if (m_timer > 0)
        {
            m_timer -= Time.deltaTime;
        }
    }
}
