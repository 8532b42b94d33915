/*
 * Loads and shows a rewarded video ad through Audience Network and exposes the most recently
 * awoken component as a static instance. LoadAd attaches logging callbacks, sets the loaded flag
 * when the ad arrives and reloads after a completed view. ShowAd plays only a loaded ad and clears
 * the flag, so each load is shown once.
 */
using UnityEngine;
using AudienceNetwork;

public class FacebookRewardAdSDK : MonoBehaviour
{
    static FacebookRewardAdSDK s_instance;

    const string PublisherID = "VID_HD_9_16_39S_APP_INSTALL#YOUR_PLACEMENT_ID";
    RewardedVideoAd m_rewardedVideoAd;

    public static FacebookRewardAdSDK Instance
    {
        get { return s_instance; }
    }

    bool m_isLoaded;

    void Awake()
    {
        s_instance = this;
        LoadAd();
    }

    public void LoadAd()
    {
        // Each call makes a new ad object and disposes the previous one.
        if (m_rewardedVideoAd != null)
        {
            m_rewardedVideoAd.Dispose();
        }
        m_rewardedVideoAd = new RewardedVideoAd(PublisherID);
        // Register for ad events:
        m_rewardedVideoAd.Register(gameObject);
        m_rewardedVideoAd.RewardedVideoAdDidLoad = delegate ()
        {
            Debug.Log("RewardedVideo ad loaded.");
            m_isLoaded = true;
        };
        m_rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error)
        {
            // A failed load is only logged; m_isLoaded stays false until LoadAd runs again.
            Debug.Log("RewardedVideo ad failed to load with error: " + error);
        };
        m_rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate ()
        {
            Debug.Log("RewardedVideo ad logged impression.");
        };
        m_rewardedVideoAd.RewardedVideoAdDidClick = delegate ()
        {
            Debug.Log("RewardedVideo ad clicked.");
        };
        m_rewardedVideoAd.RewardedVideoAdComplete = delegate ()
        {
            // Calling LoadAd here disposes the ad that just completed and requests a fresh one.
            LoadAd();
        };
        m_rewardedVideoAd.LoadAd();
    }

    public void ShowAd()
    {
        // When nothing is loaded, the call does nothing.
        if (m_isLoaded)
        {
            m_rewardedVideoAd.Show();
            m_isLoaded = false;
        }
        else
        {
        }
    }

    void OnDestroy()
    {
        if (m_rewardedVideoAd != null)
        {
            m_rewardedVideoAd.Dispose();
        }
        Debug.Log("RewardedVideoAdTest was destroyed!");
    }
}
