/*
 * Checks enemy kinds and two bosses inside a live story stage. Story boots a save at a chosen
 * GameStages, trims the first stage setting's waves to those naming a wanted prefab, and clicks
 * the story button. The tests place enemies by hand through Factory.Instantiate on the enemy
 * layer, kill them through their HPContainer, and read results from the layers' active children,
 * the turret and the screen dump. Boss waits 5 s for the boss's wave and finds it by type name,
 * and KillBoss collects where its small explosions went off until it disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The enemy kinds and the bosses, met in a story stage from a save at their GameStages.</summary>
public class EnemyKindsTests
{
    /// <summary>
    /// Boots from a save holding GameStages = stages, keeps only the waves bringing one of the
    /// named enemies (none named: no wave), and starts the story.
    /// </summary>
    static World Story(int stages, params string[] waves)
    {
        World w = Boot(d => d.GameStages = stages);
        // A wave is kept if any of its prefab names is among those asked for. With none asked, Any
        // is false for every wave and the list empties, leaving the field to the enemies a test
        // spawns. Only StageSettingList[0] is filtered, and it happens before the click starts the
        // stage.
        MainScene.Instance.StageProgress.StageSettingList[0].WaveList.RemoveAll(wave => !wave.EnemyPrefabNameList.Any(waves.Contains));
        w.Do("click Canvas/StageUI/Mode/btnContent/storyBtn");
        return w;
    }

    static T Spawn<T>(string name, float x, float y) where T : Component =>
        Factory.Instantiate(name, new Vector3(x, y, 0), Quaternion.identity, Layers.EnemyLayer).GetComponent<T>();

    static Transform[] Children(Transform layer, string name) =>
        layer.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name == name).ToArray();

    /// <summary>
    /// Stops the turret facing the target, then taps once per shot, with the cannon (a card may
    /// have handed out another weapon: story stages 1, 4, 7... are bonus stages too).
    /// </summary>
    static void Shoot(World w, Transform target, int shots)
    {
        Turret.GainEnhancement(new BulletEnhancement("NormalBullet", Player.EWeaponType.Bullet));
        Turret.StopRotate();
        for (int i = 0; i < shots; i++)
        {
            // The launcher's up is set again before every shot because the target may have moved,
            // and the 0.7 s wait spaces the shots apart.
            Turret.CurrentLauncher.transform.up = target.position - Turret.transform.position;
            w.Do("tap");
            w.Do("wait 0.7");
        }
    }

    /// <summary>Waits until the boss's wave (at 5 s) has brought it.</summary>
    static T Boss<T>(World w) where T : Boss
    {
        w.Do("wait 5");
        // Single requires exactly one active child named like the boss class, so the prefab name
        // must equal the type name.
        return Children(Layers.EnemyLayer, typeof(T).Name).Single().GetComponent<T>();
    }

    /// <summary>Kills the boss and collects where its small explosions go off, until it has gone.</summary>
    static HashSet<Vector3> KillBoss(World w, Boss boss)
    {
        HashSet<Vector3> explosions = new HashSet<Vector3>();
        boss.GetHPContainer.Kill();
        // At most 20 steps of 0.1 s, or 2 s. The set drops repeated positions, so its count is the
        // number of distinct explosion spots.
        for (int i = 0; i < 20 && boss.gameObject.activeSelf; i++)
        {
            explosions.UnionWith(Children(Layers.EffectLayer, "BossSmallExplosion").Select(t => t.position));
            w.Do("wait 0.1");
        }
        Assert.False(boss.gameObject.activeSelf);
        // Exactly one BossDie effect must be active once the boss is gone.
        Assert.Single(Children(Layers.EffectLayer, "BossDie"));
        return explosions;
    }

    [Fact]
    public void ExplodingKindsLeaveARingASplitAWaveAWeaponAndASpin()
    {
        World w = Story(2);

        Spawn<HPContainer>("EnemyBullets", 4, 4).Kill();
        Transform[] bullets = Children(Layers.BulletLayer, "NormalBullet"), lasers = Children(Layers.BulletLayer, "LaserBlue");
        // EnemyBullets bursts into either 16 normal bullets or 6 blue lasers, and only the bullet
        // form is checked as a ring.
        Assert.True(bullets.Length == 16 || lasers.Length == 6, bullets.Length + " bullets, " + lasers.Length + " lasers");
        if (bullets.Length == 16)
        {
            w.Do("wait 0.1");
            float[] ring = bullets.Select(b => (b.position - new Vector3(4, 4, 0)).magnitude).ToArray();
            // After 0.1 s every bullet's distance from (4, 4) must match the first one's within
            // 0.01. The floor of 0.5 also proves they moved out.
            Assert.All(ring, r => Assert.InRange(r, Math.Max(0.5f, ring[0] - 0.01f), ring[0] + 0.01f));
        }
        w.Do("wait 2");

        Spawn<HPContainer>("EnemySplit", -4, 4).Kill();
        Transform[] smalls = Children(Layers.BulletLayer, "EnemySmall");
        // The three smalls, sorted by heading, must sit 120° apart to one decimal, e.g. 0, 120,
        // 240. After 0.5 s each is more than 1 from (-4, 4), and all three count in GetAllEnemies.
        float[] headings = smalls.Select(t => t.eulerAngles.z).OrderBy(a => a).ToArray();
        Assert.Equal(3, headings.Length);
        Assert.All(new[] { headings[1] - headings[0], headings[2] - headings[1] }, step => Assert.Equal(120, step, 1));
        w.Do("wait 0.5");
        Assert.All(smalls, s => Assert.True((s.position - new Vector3(-4, 4, 0)).magnitude > 1));
        Assert.Equal(3, Creator.GetAllEnemies.Count);

        Spawn<HPContainer>("EnemyElectric", 5, -3).Kill();
        // EnemyElectric leaves an ElectricWave effect where it died.
        Assert.Contains("EffectLayer ElectricWave at (5.00, -3.00, 0.00)", w.Screen());

        Spawn<HPContainer>("EnemyWeapon", -5, -3).Kill();
        // EnemyWeapon hands the turret one of four weapons. After 1 s, a tap must fire that
        // weapon's bullet.
        string weapon = Turret.CurrentWeaponName;
        Assert.Contains(weapon, new[] { "FollowBullet", "BombRocket", "SplashBulletMedium", "LaserBlue" });
        w.Do("wait 1");
        w.Do("tap");
        Assert.Contains("BulletLayer " + weapon + " at", w.Screen());

        Transform launcher = Turret.CurrentLauncher.transform;
        float before = launcher.eulerAngles.z;
        w.Do("wait 0.1");
        // DeltaAngle over 0.1 s gives the signed turn. After EnemyReverse, the same interval must
        // turn by the same amount the other way, to one decimal.
        float forward = Mathf.DeltaAngle(before, launcher.eulerAngles.z);
        Spawn<HPContainer>("EnemyReverse", 6, 0).Kill();
        before = launcher.eulerAngles.z;
        w.Do("wait 0.1");
        Assert.Equal(-forward, Mathf.DeltaAngle(before, launcher.eulerAngles.z), 1);
        // The other two modes: Add 0.5 to -1, then Set to 1.
        foreach (var (kind, factor) in new[] { ("EnemyHaste", -0.5f), ("EnemyCalm", 1f) })
        {
            Spawn<HPContainer>(kind, 6, 0).Kill();
            Assert.Equal(factor, Turret.RotateFactor);
        }
    }

    [Fact]
    public void KindsGrowWithStagesShieldThemselvesAndMoveTheirParts()
    {
        World w = Story(2);
        Enemy big = Spawn<Enemy>("EnemyBig", 5, 5);
        // At GameStages 2, EnemyBig has 4 HP, scale 1.1 and an HP bar scale of 0.011, and its HP
        // text reads 40.
        Assert.Equal(4, big.GetHPContainer.HP);
        Assert.Equal(1.1f, big.transform.localScale.x, 3);
        Assert.Equal(0.011f, big.HPBar.transform.localScale.x, 4);
        Assert.Contains("text WorldCanvas/TextHPBar/HPText = \"40\"", w.Screen());
        big.GetHPContainer.Kill();
        // Four clears later (the count the clears raise, read at each spawn).
        Singleton<Difficulty>.Instance.GameStages = 6;
        big = Spawn<Enemy>("EnemyBig", 5, 5);
        Assert.Equal(8, big.GetHPContainer.HP);
        Assert.Equal(1.3f, big.transform.localScale.x, 3);
        big.GetHPContainer.Kill();

        Enemy shielded = Spawn<Enemy>("EnemyShielded", 0, 6);
        HPContainer shield = shielded.transform.Find("shield").GetComponent<HPContainer>();
        // Three shots empty the shield child and turn it off while the body stands at 2 HP. One
        // more shot takes the body to 1.
        Shoot(w, shielded.transform, 3);
        Assert.Equal(0, shield.HP);
        Assert.False(shield.GetComponent<EnemyShield>().IsActive);
        Assert.Equal(2, shielded.GetHPContainer.HP);
        Shoot(w, shielded.transform, 1);
        Assert.Equal(1, shielded.GetHPContainer.HP);

        Transform skins = Spawn<Transform>("EnemySkin", -5, 5).Find("body/skins");
        // EnemySkin shows exactly one of its skins.
        Assert.Single(skins.Cast<Transform>(), s => s.gameObject.activeSelf);
        Transform blade = Spawn<Transform>("EnemySpinner", 5, -5).Find("body/blade");
        Transform core = Spawn<Transform>("EnemyWander", -5, -5).Find("body/core");
        // Within 0.5 s the wander core moves from x 0.3 to -0.3, and the spinner's blade reaches
        // 270° local z.
        Assert.Equal(0.3f, core.localPosition.x, 2);
        w.Do("wait 0.5");
        Assert.Equal(270, blade.localEulerAngles.z, 0);
        Assert.Equal(-0.3f, core.localPosition.x, 2);
    }

    [Fact]
    public void BlinkShooterShieldsAndChargesThenItsLaserKillsTheTurret()
    {
        World w = Story(4, "BossBlinkShooter");
        BossBlinkShooter boss = Boss<BossBlinkShooter>(w);
        // The shooter arrives 14 from the origin with its shield off. 5 s later it has stopped
        // between 7 and 9, raised the shield and started a Charging effect.
        Assert.Equal(14, boss.transform.position.magnitude, 1);
        EnemyShield shield = boss.transform.Find("shield").GetComponent<EnemyShield>();
        Assert.False(shield.gameObject.activeSelf);
        w.Do("wait 5");
        Assert.True(shield.IsActive);
        Vector3 stop = boss.transform.position;
        Assert.InRange(stop.magnitude, 7, 9);
        Assert.Single(Children(Layers.EffectLayer, "Charging"));
        // It holds position through 10 s of charging with the turret alive. In the next second the
        // laser is on, the turret is dead and the revive offer is up.
        w.Do("wait 10");
        Assert.Equal(stop, boss.transform.position);
        Assert.True(Turret.IsAlive);
        w.Do("wait 1");
        Assert.True(boss.transform.Find("laser").gameObject.activeSelf);
        Assert.False(Turret.IsAlive);
        Assert.True(Shown("Canvas/AdUI/sureBtn"));
    }

    [Fact]
    public void BrokenShieldStopsTheChargeAndTheShooterBlinksAfterItsDelay()
    {
        World w = Story(4, "BossBlinkShooter");
        BossBlinkShooter boss = Boss<BossBlinkShooter>(w);
        EnemyShield shield = boss.transform.Find("shield").GetComponent<EnemyShield>();
        w.Do("wait 5");
        Vector3 stop = boss.transform.position;
        ParticleSystem charging = Children(Layers.EffectLayer, "Charging").Single().GetComponent<ParticleSystem>();
        // Six shots break the shield, leave the boss at 20 HP and stop the Charging particles.
        Shoot(w, boss.transform, 6);
        Assert.False(shield.IsActive);
        Assert.Equal(20, boss.GetHPContainer.HP);
        Assert.False(charging.isPlaying);
        // The last shot broke it about 0.25 s ago; the blink comes BlinkDelay (5 s) after.
        w.Do("wait 4.6");
        // About 4.85 s after the break (0.25 + 4.6) it still stands. 0.3 s later, past the 5 s
        // delay, it has blinked to between 9.6 and 10 from the origin.
        Assert.Equal(stop, boss.transform.position);
        w.Do("wait 0.3");
        Vector3 blink = boss.transform.position;
        Assert.InRange(blink.magnitude, 9.6f, 10);
        w.Do("wait 2.5");
        // 2.5 s after the blink the laser is off, the turret is alive and the shield is back at 6
        // HP.
        Assert.False(boss.transform.Find("laser").gameObject.activeSelf);
        Assert.True(Turret.IsAlive);
        Assert.True(shield.IsActive);
        Assert.Equal(6, shield.GetHPContainer.HP);
    }

    [Fact]
    public void OnlyTheShooterVetoesTheBlinkOnEnteringTheSite()
    {
        World w = Story(4, "BossBlinkShooter");
        Enemy blinker = Spawn<Enemy>("EnemyNormal", 0, 0);
        // An ordinary enemy given the blink site's mover must jump: some 0.1 s step raises its
        // distance by more than 2.
        Creator.RandomCircleBlinkSite.GiveEnemyMover(blinker);
        BossBlinkShooter boss = Boss<BossBlinkShooter>(w);
        List<float> radii = new List<float>();
        for (int i = 0; i < 60; i++)
        {
            radii.Add(blinker.transform.position.magnitude);
            w.Do("wait 0.1");
        }
        // Zip pairs each reading with the next, giving the change over each 0.1 s step.
        Assert.Contains(radii.Zip(radii.Skip(1), (a, b) => b - a), step => step > 2);
        float stop = boss.transform.position.magnitude;
        Assert.InRange(stop, 7, 9);
        w.Do("wait 3");
        // The boss keeps its stop radius for 3 s, so entering the site it does not blink.
        Assert.Equal(stop, boss.transform.position.magnitude, 3);
    }

    [Fact]
    public void ShooterDeathPlaysSmallExplosionsAndEndsTheStage()
    {
        World w = Story(4, "BossBlinkShooter");
        BossBlinkShooter boss = Boss<BossBlinkShooter>(w);
        w.Do("wait 4.5");
        // Seven distinct explosion spots, then the stage ends as a clear: GameStages goes from 4
        // to 5. 14 s later the turret is still alive.
        Assert.Equal(7, KillBoss(w, boss).Count);
        Assert.False(Creator.IsInStage);
        Assert.Equal(5, w.Save.GameStages);
        w.Do("wait 14");
        Assert.True(Turret.IsAlive);
    }

    [Fact]
    public void CarrierShowsSummonsChasersAndItsDeathEndsTheStage()
    {
        World w = Story(3, "BossCarrier");
        BossCarrier boss = Boss<BossCarrier>(w);
        // The carrier enters beyond x 90 with a BossShow effect. One second later it sits about 7
        // from the origin with every trail enabled.
        Assert.True(boss.transform.position.x > 90);
        Assert.Single(Children(Layers.EffectLayer, "BossShow"));
        w.Do("wait 1");
        Assert.InRange(boss.transform.position.magnitude, 6.9f, 7.1f);
        Assert.All(boss.GetComponentsInChildren<TrailRenderer>(), t => Assert.True(t.enabled));
        for (int summon = 0; summon < 2; summon++)
        {
            // The checks fall 5.2 s after arrival, then 6 s later counting the loop's 0.5 s wait.
            // Each time two chasers stand 1 to 3 from the boss.
            w.Do(summon == 0 ? "wait 5.2" : "wait 5.5");
            Enemy[] chasers = Creator.GetAllEnemies.Where(e => e != boss).ToArray();
            Assert.Equal(2, chasers.Length);
            Assert.All(chasers, c => Assert.InRange((c.transform.position - boss.transform.position).magnitude, 1, 3));
            float[] far = chasers.Select(c => c.transform.position.magnitude).ToArray();
            w.Do("wait 0.5");
            // far[i] minus the current distance is how far each chaser closed on the origin in 0.5
            // s, which must be between 0.5 and 2.
            Assert.All(chasers.Select((c, i) => far[i] - c.transform.position.magnitude), d => Assert.InRange(d, 0.5f, 2));
            foreach (Enemy c in chasers)
                c.GetHPContainer.Kill();
        }
        Assert.Equal(7, KillBoss(w, boss).Count);
        // The carrier's death ends the stage: GameStages goes from 3 to 4 and the log reports
        // FinishLevel 3.
        Assert.Equal(4, w.Save.GameStages);
        Assert.Contains(w.Log, l => l.Contains("FinishLevel: 3"));
    }

    [Fact]
    public void BossDeathLeavesTheStageRunningWhenNotIsOverAfterKillBoss()
    {
        World w = Story(3, "BossCarrier");
        // The flag is cleared on the current stage setting before the boss arrives, so its death
        // neither ends the stage nor advances GameStages.
        MainScene.Instance.CurrentStageSetting.IsOverAfterKillBoss = false;
        BossCarrier boss = Boss<BossCarrier>(w);
        KillBoss(w, boss);
        w.Do("wait 1");
        Assert.True(Creator.IsInStage);
        Assert.False(Creator.IsStageTimeClear);
        Assert.Equal(3, w.Save.GameStages);
    }
}
