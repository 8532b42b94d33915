// Stand-in switches and call record shared by the ad and analytics SDK stand-ins.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Tests read Calls and flip the switches (after booting: a fresh world clears them).</summary>
public static class SdkStandIn
{
    /// <summary>Loads answer with an error instead of "loaded".</summary>
    public static bool FailLoads;
    /// <summary>Rewarded shows close without giving the reward.</summary>
    public static bool CloseWithoutReward;
    /// <summary>Every SDK call, in order, as logged.</summary>
    public static readonly List<string> Calls = new List<string>();

    static readonly List<KeyValuePair<int, Action>> s_later = new List<KeyValuePair<int, Action>>();

    static SdkStandIn()
    {
        PlayerLoopHooks.AfterUpdate += RunDue;
        PlayerLoopHooks.Reset += () =>
        {
            FailLoads = CloseWithoutReward = false;
            Calls.Clear();
            s_later.Clear();
            HippoVideoAd.Instances.Clear();
            Facebook.Unity.FB.IsInitialized = false;
        };
    }

    internal static void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("[SDK] " + call);
    }

    /// <summary>Runs the action in the next frame, after Update.</summary>
    internal static void NextFrame(Action action) { s_later.Add(new KeyValuePair<int, Action>(Time.frameCount, action)); }

    static void RunDue()
    {
        List<KeyValuePair<int, Action>> due = s_later.FindAll(p => p.Key < Time.frameCount);
        s_later.RemoveAll(p => p.Key < Time.frameCount);
        foreach (KeyValuePair<int, Action> p in due)
        {
            try { p.Value(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
