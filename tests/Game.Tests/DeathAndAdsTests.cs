/*
 * Plays a story stage from a save set to stage 1 until an enemy reaches the turret, then checks
 * each way out of that moment: reviving through the rewarded ad, declining, letting the countdown
 * run out, having no ad loaded, or having no revives left. It also covers the end summary's bonus,
 * which multiplies the money through an ad. SdkStandIn.Calls is the list of SDK calls the asserts
 * search, and its FailLoads and CloseWithoutReward switches are set per case. WaitFor steps the
 * World in 0.1 s slices until a condition holds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>Death and revive, the summary bonus, the SDK glue.</summary>
public class DeathAndAdsTests
{
    /// <summary>
    /// The click on the mode panel's story button, reused to start a stage again after returning to
    /// the mode panel.
    /// </summary>
    const string Story = "click Canvas/StageUI/Mode/btnContent/storyBtn";

    /// <summary>Stage 1 has enemies from the start.</summary>
    static void StageOne(GameSaveData data) => data.GameStages = 1;

    static void WaitFor(World w, Func<bool> done, float max = 40)
    {
        // done is checked before each step, so nothing is waited when it already holds. t counts
        // simulated seconds, and the assert fails the test once max passes, about 400 steps for
        // the default 40.
        for (float t = 0; !done(); t += 0.1f)
        {
            Assert.True(t < max, "timed out");
            w.Do("wait 0.1");
        }
    }

    static bool ReviveShown(World w) => Shown("Canvas/AdUI");

    /// <summary>Plays the story stage until an enemy reaches the turret; returns the enemy nearest it then.</summary>
    static Enemy PlayUntilTouched(World w, Func<World, bool> died)
    {
        Enemy nearest = null;
        // The will-die listener takes the nearest living enemy at that moment. The did-die
        // listener keeps that value and only fills it in while it is still null.
        Singleton<GameEvent>.Instance.GameEvent_PlayerWillDie.AddListener(p => nearest = Nearest());
        Singleton<GameEvent>.Instance.GameEvent_PlayerDidDie.AddListener(p => nearest = nearest ?? Nearest());
        // The listeners go on before the click, so no death during the stage is missed.
        w.Do(Story);
        WaitFor(w, () => died(w));
        return nearest;
    }

    /// <summary>
    /// Nearness is distance from the world origin. FirstOrDefault gives null when no enemy is
    /// alive.
    /// </summary>
    static Enemy Nearest() => Creator.GetAllEnemies.Where(e => e.IsAlive)
        .OrderBy(e => e.transform.position.magnitude).FirstOrDefault();

    [Fact]
    public void EnemyTouchingTheTurretPausesForTheReviveAndSureBtnRecovers()
    {
        World w = Boot(StageOne);
        Enemy toucher = PlayUntilTouched(w, ReviveShown);
        Player player = Turret;
        // The touching enemy is dead as well as the turret, and time is frozen at scale 0 while
        // the offer waits.
        Assert.False(toucher.IsAlive);
        Assert.False(player.IsAlive);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("7", Text("Canvas/AdUI/countdown"));
        Assert.False(Shown("Canvas/StageUI"));
        Assert.Equal(9998, w.Save.RespawnLimit);
        w.Do("wait 1.1");
        // The countdown starts at 7 and reads 6 after 1.1 s of waits, even with timeScale at 0.
        Assert.Equal("6", Text("Canvas/AdUI/countdown"));

        w.Do("click Canvas/AdUI/sureBtn");
        w.Do("wait 0.05");
        Assert.Contains("HippoVideoAd.showAd YOUR_REWARDED_AD_UNIT_ID", SdkStandIn.Calls);
        Assert.False(ReviveShown(w));
        Assert.True(Shown("Canvas/StageUI"));
        Assert.Equal(1, Time.timeScale);
        Assert.Same(player, Turret);
        Assert.True(player.IsAlive);
        Assert.Equal(player.GetHPContainer.AllMaxHP, player.GetHPContainer.HP);
        Assert.Contains("EffectLayer FlameWave at (0.00, 0.00, 0.00)", w.Screen());
        // A death that ends in a revive isn't added to AllDieCount.
        Assert.Equal(0, w.Save.AllDieCount);
        // The launcher angle must change within 0.5 s, showing the turret turns again after the
        // revive.
        float rotation = player.CurrentLauncher.transform.eulerAngles.z;
        w.Do("wait 0.5");
        Assert.NotEqual(rotation, player.CurrentLauncher.transform.eulerAngles.z);
        Assert.True(Creator.IsInStage);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NoBtnEndsTheRunOnTheDeathSummaryAndTheBonusPaysThreeTimes()
    {
        World w = Boot(StageOne);
        PlayUntilTouched(w, ReviveShown);
        Player player = Turret;
        // EXP is set to 4.5 before declining, and the money grows by 450, matching 100 per EXP
        // point: 600 + 4.5 × 100.
        player.GetEXPContainer.SetEXP(4.5f);
        w.Do("click Canvas/AdUI/noBtn");
        Assert.False(ReviveShown(w));
        Assert.Null(Turret);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("GA.FailLevel 1", SdkStandIn.Calls);
        Assert.Contains(SdkStandIn.Calls, c => c.StartsWith("Umeng.Event UMeng_Event_") && c.Contains("IsPlayerDie=1")
            && c.Contains("StageIndex=2") && c.Contains("Die_Count=1") && c.Contains("Union_Stage_Ad=20"));
        Assert.Equal(1, w.Save.AllDieCount);
        Assert.Equal(600 + 450, w.Save.Money);

        // 7 s later the Clear panel appears. After a death it offers btnBack but not btnOK, and
        // its bonus shows times3 rather than times2.
        w.Do("wait 7");
        Assert.True(Shown("Canvas/StageUI/Clear"));
        Assert.False(Shown("Canvas/StageUI/Clear/btnContent/btnOK"));
        Assert.True(Shown("Canvas/StageUI/Clear/btnContent/btnBack"));
        Assert.True(Shown("Canvas/StageUI/Clear/bg/btnBonus/times3"));
        Assert.False(Shown("Canvas/StageUI/Clear/bg/btnBonus/times2"));
        Assert.Equal("450", Text("Canvas/StageUI/Clear/bg/money"));
        // A tap doesn't leave the summary; only btnBack returns to the mode panel.
        w.Do("tap");
        w.Do("wait 0.2");
        Assert.True(Shown("Canvas/StageUI/Clear"));
        Assert.False(Shown("Canvas/StageUI/Mode"));

        w.Do("click Canvas/StageUI/Clear/bg/btnBonus");
        w.Do("wait 0.3");
        // Tripling 450 gives 1350 on the summary. The save gains only the extra 900 on top of the
        // 450 already paid, reaching 600 + 1350. The button then hides.
        Assert.Equal("1350", Text("Canvas/StageUI/Clear/bg/money"));
        Assert.Equal(600 + 1350, w.Save.Money);
        Assert.False(Shown("Canvas/StageUI/Clear/bg/btnBonus"));

        w.Do("click Canvas/StageUI/Clear/btnContent/btnBack");
        w.Do("wait 0.2");
        Assert.True(Shown("Canvas/StageUI/Mode"));
        w.Do(Story);
        w.Do("wait 0.2");
        // On a new story after the return, a tap must change the Clip text.
        string clip = Text("Canvas/StageUI/Clip/ClipText");
        w.Do("tap");
        Assert.NotEqual(clip, Text("Canvas/StageUI/Clip/ClipText"));
    }

    [Fact]
    public void TheTurretDiesWithoutAChoiceWhenTheCountEndsNoAdIsLoadedOrNoRevivesAreLeft()
    {
        // The count runs out in real time while the game stays paused.
        World w = Boot(StageOne);
        PlayUntilTouched(w, ReviveShown);
        float gameTime = Time.time;
        w.Do("wait 6.5");
        Assert.True(ReviveShown(w));
        // From 7, 6.5 s of waits leaves "1". With 0.7 s more the offer closes on its own and the
        // death is counted and reported as a failed level.
        Assert.Equal("1", Text("Canvas/AdUI/countdown"));
        Assert.Equal(gameTime, Time.time);
        Assert.Equal(0, w.Save.AllDieCount);
        w.Do("wait 0.7");
        Assert.False(ReviveShown(w));
        Assert.Equal(1, w.Save.AllDieCount);
        Assert.Contains("GA.FailLevel 1", SdkStandIn.Calls);

        // No ad loaded: no offer, the turret dies at once and the summary's bonus can't be pressed.
        w = Boot(StageOne);
        // FailLoads is set after Boot but before the stage. The log still shows a loadAd attempt,
        // and the wait condition is AllDieCount reaching 1 because no offer appears.
        SdkStandIn.FailLoads = true;
        Enemy toucher = PlayUntilTouched(w, x => x.Save.AllDieCount == 1);
        Assert.False(toucher.IsAlive);
        Assert.False(ReviveShown(w));
        Assert.Null(Turret);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("HippoVideoAd.loadAd YOUR_REWARDED_AD_UNIT_ID", SdkStandIn.Calls);
        w.Do("wait 7");
        Assert.True(Shown("Canvas/StageUI/Clear/bg/btnBonus"));
        // The bonus button is shown but not interactable, and clicking it must not reach showAd.
        Assert.False(w.Find<Button>("Canvas/StageUI/Clear/bg/btnBonus").interactable);
        w.Do("click Canvas/StageUI/Clear/bg/btnBonus");
        Assert.DoesNotContain(SdkStandIn.Calls, c => c.StartsWith("HippoVideoAd.showAd"));

        // No revives left: the ad is loaded but the turret dies at once.
        w = Boot(d => { StageOne(d); d.RespawnLimit = 0; });
        PlayUntilTouched(w, x => x.Save.AllDieCount == 1);
        // IsAdLoaded being true sets this case apart from the no-ad one: here the offer is refused
        // for the revive count alone.
        Assert.True(HippoSDK.Instance.IsAdLoaded);
        Assert.False(ReviveShown(w));
        Assert.Null(Turret);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>A story stage at stage 1 ended as a boss's death ends it (waves stop, the field emptied), EXP 3.</summary>
    static World Clear()
    {
        World w = Boot(StageOne);
        w.Do(Story);
        w.Do("wait 1.2");
        Creator.BossDie();
        // ToArray copies the enemy list first, so kills that change GetAllEnemies can't disturb
        // the loop.
        foreach (Enemy e in Creator.GetAllEnemies.ToArray()) e.GetHPContainer.Kill();
        Turret.GetEXPContainer.SetEXP(3);
        return w;
    }

    [Fact]
    public void BonusAfterAClearPaysTwiceOnlyWhenTheAdRewards()
    {
        World w = Clear();
        w.Do("wait 0.1");
        Assert.Contains("GA.FinishLevel 1", SdkStandIn.Calls);
        Assert.Contains(SdkStandIn.Calls, c => c.StartsWith("Umeng.Event UMeng_Event_StoryData") && c.Contains("IsPlayerDie=0"));
        // EXP 3 pays 300 on the clear, giving 600 + 300 = 900, and GameStages moves from 1 to 2.
        Assert.Equal(900, w.Save.Money);
        Assert.Equal(2, w.Save.GameStages);
        w.Do("wait 7");
        Assert.True(Shown("Canvas/StageUI/Clear/btnContent/btnOK"));
        // A clear offers btnOK and the times2 bonus, where a death offers times3.
        Assert.True(Shown("Canvas/StageUI/Clear/bg/btnBonus/times2"));
        Assert.False(Shown("Canvas/StageUI/Clear/bg/btnBonus/times3"));
        Assert.Equal("300", Text("Canvas/StageUI/Clear/bg/money"));

        // Closed without the reward: nothing is paid and the button stays.
        SdkStandIn.CloseWithoutReward = true;
        w.Do("click Canvas/StageUI/Clear/bg/btnBonus");
        w.Do("wait 0.3");
        Assert.Contains("HippoVideoAd.showAd YOUR_REWARDED_AD_UNIT_ID", SdkStandIn.Calls);
        Assert.Equal("300", Text("Canvas/StageUI/Clear/bg/money"));
        Assert.Equal(900, w.Save.Money);
        Assert.True(Shown("Canvas/StageUI/Clear/bg/btnBonus"));

        // The next ad loads a second later; rewarded, it pays the extra share once.
        SdkStandIn.CloseWithoutReward = false;
        w.Do("wait 1.1");
        w.Do("click Canvas/StageUI/Clear/bg/btnBonus");
        w.Do("wait 0.3");
        // Doubling 300 gives 600 on the summary. The save gains only the extra 300, reaching 1200,
        // and the button hides.
        Assert.Equal("600", Text("Canvas/StageUI/Clear/bg/money"));
        Assert.Equal(1200, w.Save.Money);
        Assert.False(Shown("Canvas/StageUI/Clear/bg/btnBonus"));
        w.Do("click Canvas/StageUI/Clear/btnContent/btnOK");
        // btnOK starts the next stage, reported to GA as level 2.
        Assert.Contains("GA.StartLevel 2", SdkStandIn.Calls);
    }

    [Fact]
    public void SdkGlueReportsTheMenuTheStageAndTheQuit()
    {
        World w = new World();
        // Constructing the World already ran these SDK start-up calls.
        foreach (string call in new[] { "FB.Init", "FB.ActivateApp", "Umeng.StartWithAppKeyAndChannelId googleplay", "FirebaseApp.CheckDependencies Available" })
            Assert.Contains(call, SdkStandIn.Calls);
        // Buying in the shop reports user level 1. After one rightArrow, buying on the weapon
        // panel reports a BombRocket use.
        w.Do("click Canvas/StageUI/Mode/shopBG/desc/buy");
        Assert.Contains("GA.SetUserLevel 1", SdkStandIn.Calls);
        w.Do("click Canvas/StageUI/Mode/btnWeapon");
        w.Do("wait 1");
        w.Do("click Canvas/StageUI/Weapon/rightArrow");
        w.Do("click Canvas/StageUI/Weapon/descBG/btnBuy");
        Assert.Contains("GA.Use BombRocket 1 0", SdkStandIn.Calls);
        w.Do("click Canvas/StageUI/Weapon/btnClose");
        w.Do("wait 1");
        w.Do("click Canvas/StageUI/Mode/btnContent/survivalBtn");
        w.Do("wait 2");
        // The survival button's click goes to Umeng and Firebase under the same event name.
        Assert.Contains("Umeng.Event UMeng_Event_ClickSurvivalModeBtn", SdkStandIn.Calls);
        Assert.Contains("Firebase.LogEvent UMeng_Event_ClickSurvivalModeBtn", SdkStandIn.Calls);

        // The Audience Network video: one loaded, the next loaded after a completed show.
        Assert.Single(SdkStandIn.Calls, c => c.StartsWith("RewardedVideoAd.LoadAd"));
        FacebookRewardAdSDK.Instance.ShowAd();
        w.Do("wait 0.1");
        // A completed ShowAd brings a second LoadAd within 0.1 s, and the load callback logs its
        // line a second time.
        Assert.Equal(2, SdkStandIn.Calls.Count(c => c.StartsWith("RewardedVideoAd.LoadAd")));
        Assert.Equal(2, w.Log.Count(l => l == "RewardedVideo ad loaded."));

        // Story on stage 1, then quit mid-stage: both SDKs get the stage data.
        w = Boot(StageOne);
        w.Do(Story);
        Assert.Contains("Umeng.Event UMeng_Event_ClickStoryModeBtn", SdkStandIn.Calls);
        Assert.Contains("Firebase.LogEvent UMeng_Event_ClickStoryModeBtn", SdkStandIn.Calls);
        Assert.Contains("GA.StartLevel 1", SdkStandIn.Calls);
        w.Do("wait 2");
        w.Do("quit");
        // Quitting sets Application.HasQuit, and the StoryData events below must still carry the
        // running stage's data.
        Assert.True(Application.HasQuit);
        Assert.Contains(SdkStandIn.Calls, c => c.StartsWith("Umeng.Event UMeng_Event_StoryData {") && c.Contains("IsPlayerDie=0"));
        Assert.Contains(SdkStandIn.Calls, c => c.StartsWith("Firebase.LogEvent UMeng_Event_StoryData {") && c.Contains("StageIndex=2"));
    }
}
