// Stand-in for the Hippo ad SDK (HippoSdk, HippoVideoAd, HippoInterstitialAd): a load answers a frame later, a show of a loaded ad closes (after the reward) the next frame.
using System;
using System.Collections.Generic;

public static class HippoSdk
{
    public const string CHANNEL_GP = "GP";
    public static void init(string appId, string appSecret, string channel) { SdkStandIn.Record("HippoSdk.init " + channel); }
}

/// <summary>One ad unit: loadAd answers CallBack_AdLoad or CallBack_AdError; showAd needs a loaded ad.</summary>
public class HippoInterstitialAd
{
    public Action CallBack_AdLoad, CallBack_AdClose;
    public Action<int, string> CallBack_AdError;
    protected readonly string m_unitId;
    bool m_loaded;

    public HippoInterstitialAd(string unitId) { m_unitId = unitId; }

    /// <summary>The callbacks are read when they fire, so this only records the call.</summary>
    public void registCallBack() { SdkStandIn.Record(GetType().Name + ".registCallBack " + m_unitId); }

    public void loadAd()
    {
        SdkStandIn.Record(GetType().Name + ".loadAd " + m_unitId);
        SdkStandIn.NextFrame(() =>
        {
            m_loaded = !SdkStandIn.FailLoads;
            if (m_loaded) CallBack_AdLoad?.Invoke();
            else CallBack_AdError?.Invoke(3, "no fill");
        });
    }

    public void showAd()
    {
        SdkStandIn.Record(GetType().Name + ".showAd " + m_unitId + (m_loaded ? "" : " (not loaded)"));
        if (!m_loaded) return;
        m_loaded = false;
        SdkStandIn.NextFrame(OnShown);
    }

    protected virtual void OnShown() { CallBack_AdClose?.Invoke(); }
}

/// <summary>Rewarded unit, one per id: a show gives the reward (unless switched off), then closes.</summary>
public class HippoVideoAd : HippoInterstitialAd
{
    internal static readonly Dictionary<string, HippoVideoAd> Instances = new Dictionary<string, HippoVideoAd>();
    public Action CallBack_AdReward;

    HippoVideoAd(string unitId) : base(unitId) { }

    public static HippoVideoAd getInstance(string unitId)
    {
        if (!Instances.TryGetValue(unitId, out HippoVideoAd ad)) Instances[unitId] = ad = new HippoVideoAd(unitId);
        return ad;
    }

    protected override void OnShown()
    {
        if (!SdkStandIn.CloseWithoutReward) CallBack_AdReward?.Invoke();
        base.OnShown();
    }
}
