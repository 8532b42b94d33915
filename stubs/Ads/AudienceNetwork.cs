// Stand-in for Facebook Audience Network (AudienceNetwork.RewardedVideoAd): a load answers a frame later, a show logs the impression then completes.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public class RewardedVideoAd : IDisposable
    {
        public Action RewardedVideoAdDidLoad, RewardedVideoAdWillLogImpression, RewardedVideoAdDidClick, RewardedVideoAdComplete;
        public Action<string> RewardedVideoAdDidFailWithError;
        readonly string m_placementId;
        bool m_loaded, m_disposed;

        public RewardedVideoAd(string placementId) { m_placementId = placementId; }

        /// <summary>The callbacks are read when they fire, so this only records the call.</summary>
        public void Register(GameObject gameObject) { SdkStandIn.Record("RewardedVideoAd.Register " + gameObject.name); }

        public void LoadAd()
        {
            SdkStandIn.Record("RewardedVideoAd.LoadAd " + m_placementId);
            // No ad is fetched: a frame later the load succeeds unless SdkStandIn.FailLoads is
            // set.
            SdkStandIn.NextFrame(() =>
            {
                if (m_disposed) return;
                m_loaded = !SdkStandIn.FailLoads;
                if (m_loaded) RewardedVideoAdDidLoad?.Invoke();
                else RewardedVideoAdDidFailWithError?.Invoke("No fill");
            });
        }

        public bool Show()
        {
            SdkStandIn.Record("RewardedVideoAd.Show " + m_placementId + (m_loaded ? "" : " (not loaded)"));
            if (!m_loaded || m_disposed) return false;
            m_loaded = false;
            // Nothing is played; the impression and completion callbacks fire a frame later.
            SdkStandIn.NextFrame(() =>
            {
                if (m_disposed) return;
                RewardedVideoAdWillLogImpression?.Invoke();
                if (!SdkStandIn.CloseWithoutReward) RewardedVideoAdComplete?.Invoke();
            });
            return true;
        }

        public void Dispose()
        {
            SdkStandIn.Record("RewardedVideoAd.Dispose " + m_placementId);
            m_disposed = true;
        }
    }
}
