using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static World;
using Calc = EnemyWaveSetting.ECalculateType;
using Cmp = EnemyWaveSetting.ECompareType;

/// <summary>Tutorial, fire and clip, hit and kill, waves and sites, stage clear.</summary>
public class StagePlayTests
{
    const string Story = "click Canvas/StageUI/Mode/btnContent/storyBtn", Hint = "click Canvas/StageUI/Guide/guide1", Clear = "click Canvas/StageUI/Clear/btnContent/";
    const string UI = "Canvas/StageUI/", ClipText = "Clip/ClipText", Stack = "EXP/StackContent/StackText", Percent = "Progress/progress/progressSlider/Handle/progressText";

    static string[] Live(Transform layer) => layer.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

    static int Played(World w, string clip) => w.Find<AudioSource>("AudioManager/SoundPlayer").Played.Count(p => p.Key.name == clip);

    /// <summary>An enemy as a wave makes it, given to the site (none: it stands).</summary>
    static Enemy Spawn(string name, EnemySite site, float x = 0, float y = 0)
    {
        Enemy e = Factory.Instantiate(name, new Vector3(x, y), Quaternion.identity, Layers.EnemyLayer).GetComponent<Enemy>();
        site?.GiveEnemyMover(e);
        return e;
    }

    /// <summary>Turns the launcher to the point and taps; the shot leaves before it turns on.</summary>
    static void ShootAt(World w, Vector3 point)
    {
        Turret.CurrentLauncher.transform.up = point;
        w.Do("tap");
    }

    static void Kill(World w, Enemy e)
    {
        ShootAt(w, e.transform.position);
        for (int i = 0; i < 40 && e.IsAlive; i++) w.Do("wait 0.05");
        Assert.False(e.IsAlive);
    }

    static int Clears(World w) => w.Log.Count(l => l.Contains("FinishLevel:"));

    static float clearedAt;

    static void WatchClears() => Singleton<GameEvent>.Instance.GameEvent_StageClear.AddListener(() => clearedAt = Time.time);

    static void WaitUntil(World w, float since, float seconds)
    {
        while (Time.time < since + seconds) w.Do("wait 0.0167");
    }

    /// <summary>Each value within a frame (or the tolerance).</summary>
    static void Near(IEnumerable<float> got, float[] want, float tolerance = 0.04f)
    {
        float[] values = got.ToArray();
        Assert.Equal(want.Length, values.Length);
        for (int i = 0; i < want.Length; i++) Assert.Equal(want[i], values[i], tolerance);
    }

    [Fact]
    public void TheTutorialTurretWaitsForTheHint()
    {
        World w = new World();
        Assert.Equal(0, w.Save.MainMenuCount);
        w.Do(Story);
        Assert.False(Shown(UI + "Mode"));
        foreach (string area in new[] { "Score", "Clip", "Progress", "Guide/guide1" }) Assert.True(Shown(UI + area), area);
        Assert.Equal("Stage 1", Text(UI + "Progress/StageTitle"));
        Assert.Equal(1, w.Save.MainMenuCount);
        Transform launcher = Turret.CurrentLauncher.transform;
        w.Do("wait 2");
        Assert.Equal(58, launcher.eulerAngles.z, 1);
        Assert.Empty(Creator.GetAllEnemies);

        w.Do(Hint);
        w.Do("wait 1");
        Assert.False(Shown(UI + "Guide/guide1"));
        Assert.Equal(58 + 91.5f, launcher.eulerAngles.z, 1); // a turn per RotatePeriod, 4 s
        Assert.Single(Creator.GetAllEnemies);
    }

    [Fact]
    public void TapsFireAFanAndSpendTheWeaponsAmmo()
    {
        World w = Boot(d => { d.SelectedWeapon = "BombRocket"; d.PossessWeaponEnhancementList.Add("BombRocket"); });
        w.Do(Story);
        SplashLauncher launcher = (SplashLauncher)Turret.CurrentLauncher;
        launcher.BulletCount = 3;
        launcher.AngleBetween = 10;
        Transform icons = w.Find<Transform>("Canvas/StageUI/Clip/ClipContent");
        int IconsShown() => icons.Cast<Transform>().Count(t => t.gameObject.activeSelf);

        w.Do("tap");
        Rigidbody2D[] shots = Layers.BulletLayer.GetComponentsInChildren<Rigidbody2D>();
        Near(shots.Select(s => Vector2.SignedAngle(launcher.GetFirePos.up, s.velocity)).OrderBy(a => a), new[] { -10f, 0, 10 }, 0.5f);
        Assert.Equal("8", Text(UI + ClipText)); // BombRocket's ammo, 2, once a volley
        Assert.Equal(7, IconsShown());
        Assert.True(Shown(UI + "Clip/shenglue"));
        for (int i = 0; i < 4; i++) w.Do("tap");
        Assert.Equal(0, IconsShown());
        Assert.False(Shown(UI + "Clip/shenglue"));

        // A round every AutoReloadPeriod (2.2 s) from the first shot; one round is too few to fire.
        w.Do("wait 2");
        Assert.Equal("0", Text(UI + ClipText));
        w.Do("wait 0.1");
        Assert.Equal("1", Text(UI + ClipText));
        Assert.True(Math.Abs(icons.GetChild(0).localRotation.z) > 0.01f); // its icon wiggles again
        int flying = Layers.BulletLayer.GetComponentsInChildren<Bullet>().Length, empty = Played(w, "EmptyClip");
        w.Do("tap");
        Assert.Equal(flying, Layers.BulletLayer.GetComponentsInChildren<Bullet>().Length);
        Assert.Equal(empty + 1, Played(w, "EmptyClip"));
        Assert.Equal("1", Text(UI + ClipText));
        w.Do("wait 2.2");
        Assert.Equal("2", Text(UI + ClipText));
    }

    [Fact]
    public void BulletsHurtOnScreenAndKillsPayEXPRoundsAndLevels()
    {
        World w = new World();
        w.Do(Story);
        Enemy big = Spawn("EnemyBig", null, 8, 0);
        var hpText = big.HPBar.GetComponentInChildren<TextMeshProUGUI>();
        Assert.Equal("30", hpText.text);
        ShootAt(w, big.transform.position);
        w.Do("wait 0.7");
        Assert.Equal(2, big.GetHPContainer.HP);
        Assert.Equal("20", hpText.text);
        Assert.Equal(2f / 3, big.HPBar.transform.Find("Progress").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
        // Each later hit bounces the body again.
        w.Do("wait 0.5");
        big.GetHPContainer.Damage(1);
        w.Do("wait 0.05");
        Assert.NotEqual(Vector3.one, big.transform.Find("body").localScale);

        // Past the screen's top edge (y 10) a hit does nothing.
        Enemy off = Spawn("EnemyNormal", null, 0, 10.6f);
        ShootAt(w, off.transform.position);
        w.Do("wait 0.8");
        Assert.Empty(Live(Layers.BulletLayer));
        Assert.Equal(1, off.GetHPContainer.HP);

        EXPContainer exp = Turret.GetEXPContainer;
        Clip clip = Turret.CurrentLauncher.GetClip;
        clip.Recover();
        Kill(w, Spawn("EnemyNormal", null, -8, 0));
        Assert.Contains("EnemyDie", Live(Layers.EffectLayer));
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.localPosition); // the shake
        Assert.Equal(10, clip.CurrentClip); // the shot's round back
        Assert.Equal("1", Text(UI + "Score/ScoreText"));
        Assert.Equal("1", Text(UI + Stack));
        Assert.Equal("+1", Text(UI + "EXP/FloatingEXPTextContent/FloatingEXPText(Clone)"));
        Spawn("EnemyNormal", null, 8, 8).GetHPContainer.Kill();
        Assert.Equal(10, clip.CurrentClip); // KillAddClip does not overfill
        Assert.Equal("3", Text(UI + "Score/ScoreText")); // EXP times the kill stack: 1 + 1 x 2

        // The first LevelUpEXPList threshold is 5: one more round in the clip, and the text.
        exp.SetEXP(4);
        Assert.False(Shown(UI + "EXP/LevelUPText"));
        Kill(w, Spawn("EnemyNormal", null, 0, -8));
        Assert.Equal(11, clip.GetMaxClipSize);
        Assert.True(Shown(UI + "EXP/LevelUPText"));
        Assert.Contains("LevelUP", Live(Layers.EffectLayer));

        // The kill stack holds 4 s (MaxWaitKillStackDuration) after a kill, then drains; the clip
        // refills to its new size (a round 2.2 s after the shot), no further.
        Assert.Equal("3", Text(UI + Stack));
        w.Do("wait 3.8");
        Assert.Equal("3", Text(UI + Stack));
        Assert.Equal(11, clip.CurrentClip);
        w.Do("wait 0.7");
        Assert.Equal("0", Text(UI + Stack));
        Assert.Equal(11, clip.CurrentClip);

        // An enemy with no die effect still dies and leaves.
        Enemy plain = Spawn("EnemyNormal", null, 8, -8);
        plain.ExplosionEffectPrefabName = "";
        plain.GetHPContainer.Kill();
        Assert.False(plain.gameObject.activeSelf);
    }

    [Fact]
    public void WavesComeOnTimeWithTitleAndWarningAsTheProgressFollowsTheTimer()
    {
        World w = Boot(d => d.GameStages = 3);
        w.Do(Story);
        Assert.Equal("Stage 4", Text(UI + "Progress/StageTitle"));
        Assert.Empty(Creator.GetAllEnemies);
        // From GameStages 2, "Volatile" at 2 s; from 3, "Shields up" at 3 s on the stasis circle.
        w.Do("wait 2.1");
        Assert.Equal("Volatile", Text(UI + "Progress/WaveTitle"));
        Assert.Equal(1, Played(w, "WaveWarn"));
        Assert.Single(Creator.GetAllEnemies);
        w.Do("wait 1");
        Assert.Equal("Shields up", Text(UI + "Progress/WaveTitle"));
        Assert.Equal(2, Played(w, "WaveWarn"));
        Assert.Equal("12%", Text(UI + Percent));
        Assert.Equal("EnemyShielded", Creator.GetAllEnemies[1].name);
        w.Do("wait 2");
        Assert.Equal("20%", Text(UI + Percent));
        Assert.Contains("BossCarrier", Creator.GetAllEnemies.Select(e => e.name));
    }

    [Fact]
    public void EachSitePlacesAndMovesItsEnemy()
    {
        World w = new World();
        w.Do(Story);
        EnemyCreator c = Creator;
        Enemy[] e = new EnemySite[] { c.RandomCircleSite, c.NearLineSite, c.OrbitalSite, c.FarLineSite, c.RandomCircleBlinkSite, c.StasisCircleSite }.Select(s => Spawn("EnemyNormal", s)).ToArray();
        Enemy counter = Spawn("EnemyNormal", c.OrbitalSite);
        counter.GetComponent<OrbitalMover>().IsClockwise = false;
        Vector3[] at = e.Select(one => one.transform.position).ToArray();
        Assert.Equal(14, at[0].magnitude, 2);
        Assert.Contains(at[1], c.NearLineSite.transform.Cast<Transform>().Select(t => t.position));
        Assert.Contains(at[3], c.FarLineSite.transform.Cast<Transform>().Select(t => t.position));
        Assert.Equal(new Vector3(0, 7, 0), at[2]);
        Assert.Equal(8, at[5].magnitude, 2);
        // At MoveSpeed 2: toward the turret, down, clockwise round the ring, down, -, standing.
        w.Do("wait 0.5");
        Vector3[] now = e.Select(one => one.transform.position).ToArray();
        Near(new[] { now[0].magnitude, now[1].x, now[1].y, now[2].magnitude, now[3].x, now[3].y }, new[] { 13, at[1].x, at[1].y - 1, 7, at[3].x, at[3].y - 1 }, 0.05f);
        Assert.True(now[2].x > 0.8f);
        // Each orbiter faces the way it goes round.
        Assert.True(counter.transform.position.x < -0.8f);
        Assert.True(Vector3.Dot(e[2].transform.up, now[2] - at[2]) > 0 && Vector3.Dot(counter.transform.up, counter.transform.position - at[2]) > 0);
        Assert.Equal(at[5], now[5]);
        // The blinker would be 6.8 away at 3.6 s; entering the blink site (7) sent it out to 10.
        w.Do("wait 3.1");
        Assert.InRange(e[4].transform.position.magnitude, 8, 10);
        foreach (int i in new[] { 0, 1, 2, 4 }) e[i].GetHPContainer.Kill();
        counter.GetHPContainer.Kill();
        // The LineBoundary (y -15) takes the far line one, alive, before the Boundary (y -18).
        w.Do("wait 9");
        Assert.True(e[3].gameObject.activeSelf);
        Assert.True(e[3].transform.position.y < -13);
        w.Do("wait 1");
        Assert.False(e[3].gameObject.activeSelf);
        Assert.True(e[3].IsAlive);
        Assert.Equal(new[] { e[5] }, c.GetAllEnemies);
    }

    static EnemyWave Wave(string enemy, float start, float period, int count, float duration, params EnemyWaveSetting[] when) => new EnemyWave
    {
        StartTime = start, Period = period, Count = count, Duration = duration, BornSiteType = EnemyCreator.EBornSiteType.StasisCircle,
        EnemyPrefabNameList = new List<string> { enemy }, EnemyWaveSettingList = when.ToList(),
    };

    static EnemyWaveSetting When(Calc calc, string factor1, Cmp compare, string factor2) =>
        new EnemyWaveSetting { Calculate = calc, Factor1 = factor1, Compare = compare, Factor2 = factor2 };

    /// <summary>Runs a 6 s stage of these waves: per enemy name, the times they came.</summary>
    static Dictionary<string, List<float>> Run(World w, float seconds, params EnemyWave[] waves)
    {
        var seen = new HashSet<Enemy>();
        var times = new Dictionary<string, List<float>>();
        float start = Time.time;
        Creator.StartCreateEnemy(new StageSetting { TimeLimit = 6, WaveList = waves.ToList() });
        for (; Time.time - start < seconds; w.Do("wait 0.0167"))
            foreach (Enemy e in Creator.GetAllEnemies.Where(seen.Add))
            {
                if (!times.ContainsKey(e.name)) times[e.name] = new List<float>();
                times[e.name].Add(Time.time - start);
            }
        return times;
    }

    [Fact]
    public void WavesKeepStartCountPeriodDurationAndConditions()
    {
        World w = new World();
        w.Do(Story);
        // At GameStages 10 periods shrink to 1 - 10 * 10 / 400 = 0.75, unless a wave ignores it.
        Singleton<Difficulty>.Instance.GameStages = 10;
        EnemyWave steady = Wave("EnemySkin", 1, 2, 2, 2.6f);
        steady.IgnoreStagesPeriodFactor = true;
        var times = Run(w, 7, Wave("EnemyNormal", 1, 2, 2, 2.6f), steady, Wave("EnemySmall", 0, 2, 3, 0), Wave("EnemySpinner", 2, 2, 1, -1));
        Near(times["EnemyNormal"], new[] { 1, 1, 2.5f, 2.5f });
        Near(times["EnemySkin"], new[] { 1f, 1, 3, 3 });
        Near(times["EnemySmall"], new[] { 0f, 0, 0 }); // Duration 0: once
        Near(times["EnemySpinner"], new[] { 2, 3.5f, 5 }); // Duration -1: till the 6 s timer ends

        // At GameStages 0, from the third menu visit, 1.2 times longer.
        Singleton<Difficulty>.Instance.GameStages = 0;
        w.Edit(d => d.MainMenuCount = 3);
        Near(Run(w, 4, Wave("EnemyNormal", 1, 2, 1, 2.5f))["EnemyNormal"], new[] { 1, 3.4f });

        // Every condition must hold: Factor1 on GameStages, the result compared with Factor2.
        Singleton<Difficulty>.Instance.GameStages = 3;
        times = Run(w, 0.1f,
            Wave("EnemyNormal", 0, 2, 1, 0, When(Calc.Mod, "5", Cmp.Equal, "3")),
            Wave("EnemySkin", 0, 2, 1, 0, When(Calc.Add, "2", Cmp.GreaterOrEqualThan, "6")),
            Wave("EnemySmall", 0, 2, 1, 0, When(Calc.Multiple, "2", Cmp.SmallerOrEqualThan, "6")),
            Wave("EnemySpinner", 0, 2, 1, 0, When(Calc.None, null, Cmp.BetweenOrEqual, "4|6")),
            Wave("EnemyWander", 0, 2, 1, 0, When(Calc.None, null, Cmp.Equal, "03")),
            Wave("EnemyRect", 0, 2, 1, 0, When(Calc.None, null, Cmp.GreaterOrEqualThan, "1"), When(Calc.None, null, Cmp.SmallerOrEqualThan, "2")),
            Wave("EnemyBig", 0, 2, 1, 0));
        Assert.Equal(new[] { "EnemyBig", "EnemyNormal", "EnemySmall" }, times.Keys.OrderBy(k => k));
    }

    [Fact]
    public void ClearingTheTutorialSavesAndPaysAndTheSummaryCountsTheMoney()
    {
        World w = new World();
        WatchClears();
        w.Do(Story);
        w.Do(Hint);
        // Shoot what comes on screen (again after 1 s) till the 25 s are over and the field is clear.
        var shotAt = new Dictionary<Enemy, float>();
        for (clearedAt = -1; clearedAt < 0 && Time.time < 60; w.Do("wait 0.1"))
            foreach (Enemy e in Creator.GetAllEnemies.Where(e => MainScene.Instance.IsInScreen(e.transform)).ToList())
                if (!shotAt.TryGetValue(e, out float last) || Time.time > last + 1)
                {
                    shotAt[e] = Time.time;
                    ShootAt(w, e.transform.position);
                }
        float exp = Turret.GetEXPContainer.EXP;
        int money = Mathf.FloorToInt(exp * 100);
        Assert.True(exp >= 5);
        GameSaveData save = w.Save;
        Assert.Equal(1, save.GameStages);
        Assert.Equal(600 + money, save.Money);
        Assert.Equal((int)exp, save.HighestScore);

        WaitUntil(w, clearedAt, 0.95f);
        Assert.False(Shown(UI + "Clear"));
        WaitUntil(w, clearedAt, 1.05f);
        Assert.True(Shown(UI + "Clear"));
        // The background and title take 2 s, then the money counts up over 2 s.
        WaitUntil(w, clearedAt, 4);
        Assert.InRange(int.Parse(Text(UI + "Clear/bg/money")), 1, money - 1);
        WaitUntil(w, clearedAt, 6.2f);
        Assert.Equal(money.ToString(), Text(UI + "Clear/bg/money"));
        Assert.Equal(1, Clears(w));

        w.Do(Clear + "btnBack");
        Assert.True(Shown(UI + "Mode"));
        Assert.Equal((600 + money).ToString(), Text(UI + "Mode/money/text"));
        Assert.StartsWith("Continue: Stage ", Text(UI + "Mode/btnContent/survivalBtn/text"));
    }

    [Fact]
    public void ClearsComeOnceAndPayFromEXPAfterAnInterstitialFromStageFive()
    {
        World w = Boot(d => { d.GameStages = 5; d.HighestScore = 50; });
        WatchClears();
        int Shows() => SdkStandIn.Calls.Count(c => c.StartsWith("HippoInterstitialAd.showAd"));
        w.Do(Story);
        w.Do("wait 2.1");
        Assert.Single(Creator.GetAllEnemies);
        // A boss's death ends the waves and the timer; the clear waits for the field to be empty
        // (a volatile one may split).
        Creator.BossDie();
        w.Do("wait 0.5");
        Assert.Equal(0, Clears(w));
        while (Creator.GetAllEnemies.Count > 0) Creator.GetAllEnemies[0].GetHPContainer.Kill();
        Turret.GetEXPContainer.SetEXP(12.349f);
        WaitUntil(w, Time.time, 1.1f);
        Assert.Equal(1, Clears(w));
        GameSaveData save = w.Save;
        Assert.Equal(6, save.GameStages);
        Assert.Equal(600 + 1234, save.Money);
        Assert.Equal(50, save.HighestScore);
        // The interstitial (loaded, no cooldown yet) first; the summary 0.5 s after it closes.
        Assert.Equal(1, Shows());
        Assert.False(Shown(UI + "Clear"));
        WaitUntil(w, clearedAt, 1.7f);
        Assert.True(Shown(UI + "Clear"));

        WaitUntil(w, clearedAt, 7.8f);
        Assert.Equal(1, Clears(w));
        w.Do(Clear + "btnOK");
        Assert.False(Shown(UI + "Clear"));
        Assert.Equal("Stage 7", Text(UI + "Progress/StageTitle"));
        Turret.GetEXPContainer.SetEXP(60.5f);
        Creator.BossDie();
        w.Do("wait 0.0167");
        WaitUntil(w, clearedAt, 1.05f);
        Assert.True(Shown(UI + "Clear")); // within the 25 s cooldown: no interstitial
        Assert.Equal(1, Shows());
        save = w.Save;
        Assert.Equal(7, save.GameStages);
        Assert.Equal(600 + 1234 + 6050, save.Money);
        Assert.Equal(60, save.HighestScore);
    }
}
