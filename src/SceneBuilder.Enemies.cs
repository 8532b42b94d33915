using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Site = EnemyCreator.EBornSiteType;

public static partial class SceneBuilder
{
    /// <summary>
    /// The enemies, bosses, HP bars and their effects, registered with the pool. Each enemy has its
    /// collider on its root (Enemy layer, not a trigger, so bullets and the turret collide with it)
    /// and a "body" child that bounces when hit.
    /// </summary>
    static void BuildEnemies()
    {
        foreach (string effect in new[] { "EnemyShow", "EnemyDie", "BossShow", "BossDie", "BossSmallExplosion", "BlinkStart", "BlinkEnd", "ChargeStart", "ChargeEnd", "Summon" })
        {
            Effect(effect);
        }
        // Outlives the 12 s charge: StopCharge returns it to the pool 5 s after stopping it.
        Effect("Charging", 20);
        MakeHPBar("HPBar", typeof(HPBar));
        MakeHPBar("TextHPBar", typeof(TextHPBar));

        AudioSet show = Sound("EnemyShow"), die = Sound("EnemyDie"), shieldShow = Sound("ShieldShow"), shieldHit = Sound("ShieldHit"), shieldDie = Sound("ShieldDie");
        AudioSet bossShow = Sound("BossShow"), bossDie = Sound("BossDie"), smallExplosion = Sound("BossSmallExplosion");
        Type circle = typeof(CircleCollider2D);

        T MakeEnemy<T>(string name, Type collider, float hp, float speed, float exp, params Type[] extra) where T : Enemy
        {
            GameObject go = Prefab(name, typeof(Rigidbody2D), collider, typeof(HPContainer), typeof(T));
            // Added after the Enemy, so its OnSpawned has made the HP bar when theirs run.
            foreach (Type type in extra)
            {
                go.AddComponent(type);
            }
            go.layer = CommonValue.Layer_Enemy;
            go.GetComponent<HPContainer>().MaxHP = hp;
            Make("body", go.transform);
            T enemy = go.GetComponent<T>();
            enemy.HPBarPrefabName = "HPBar";
            enemy.EXPSetting = new EXPSetting { KillEXP = exp };
            enemy.ExplosionEffectPrefabName = "EnemyDie";
            enemy.DieSound = die;
            enemy.ShowEffect = "EnemyShow";
            enemy.ShowSound = show;
            enemy.MoveSpeed = speed;
            return enemy;
        }

        // An EnemyShield on a "shield" child: its own HP, a trigger round the body on the Enemy
        // layer (bullets meet it first) and the "Shield" effect it switches.
        void MakeEnemyShield(Transform parent, float hp, float radius)
        {
            GameObject go = Make("shield", parent, typeof(HPContainer), typeof(CircleCollider2D), typeof(EnemyShield));
            go.layer = CommonValue.Layer_Enemy;
            go.GetComponent<HPContainer>().MaxHP = hp;
            CircleCollider2D trigger = go.GetComponent<CircleCollider2D>();
            trigger.radius = radius;
            trigger.isTrigger = true;
            Make("Shield", go.transform, typeof(FXV.FXVShield));
            EnemyShield shield = go.GetComponent<EnemyShield>();
            shield.ShowSound = shieldShow;
            shield.HitSound = shieldHit;
            shield.DieSound = shieldDie;
        }

        void MakeBoss(Enemy boss, float radius)
        {
            boss.GetComponent<CircleCollider2D>().radius = radius;
            boss.HPBarPrefabName = "TextHPBar";
            boss.ExplosionEffectPrefabName = "BossDie";
            boss.DieSound = bossDie;
            boss.ShowEffect = "BossShow";
            boss.ShowSound = bossShow;
            boss.KillAddClip = 5;
        }

        // Plain kinds, and the parts that move by themselves.
        MakeEnemy<Enemy>("EnemyNormal", circle, 1, 2, 1);
        MakeEnemy<Enemy>("EnemySmall", circle, 1, 3, 0.5f);
        Transform skins = Make("skins", MakeEnemy<Enemy>("EnemySkin", circle, 1, 2, 1).transform.Find("body"), typeof(RandomSelect)).transform;
        for (int i = 0; i < 3; i++)
        {
            Make("skin" + i, skins);
        }
        Make("blade", MakeEnemy<Enemy>("EnemySpinner", circle, 2, 2.5f, 1.5f).transform.Find("body"), typeof(AutoRotate)).GetComponent<AutoRotate>().Period = 2;
        AutoWander wander = Make("core", MakeEnemy<Enemy>("EnemyWander", circle, 2, 2, 1.5f).transform.Find("body"), typeof(AutoWander)).GetComponent<AutoWander>();
        wander.WanderSteps = new Vector3(0.3f, 0, 0);
        wander.Period = 1;
        Enemy big = MakeEnemy<Enemy>("EnemyBig", circle, 3, 1.5f, 2, typeof(EnemyHPEnhancement), typeof(EnemyScaleEnhancement));
        big.HPBarPrefabName = "TextHPBar";
        big.GetComponent<EnemyHPEnhancement>().StageDelay = 1;
        big.GetComponent<EnemyScaleEnhancement>().Factor = 0.05f;
        MakeEnemyShield(MakeEnemy<Enemy>("EnemyShielded", circle, 2, 1.5f, 2).transform, 3, 1.2f);

        // Kinds that do something when they die.
        MakeEnemy<Enemy>("EnemyBullets", circle, 2, 2, 1.5f, typeof(BulletsExplosion)).GetComponent<BulletsExplosion>().ConfigList = new List<BulletsExplosionConfig>
        {
            new BulletsExplosionConfig { WeaponType = Player.EWeaponType.Bullet, BulletPrefabName = "NormalBullet", BulletsCount = 16 },
            new BulletsExplosionConfig { WeaponType = Player.EWeaponType.Laser, BulletPrefabName = "LaserBlue", BulletsCount = 6, DamageFactor = 0.5f },
        };
        MakeEnemy<Enemy>("EnemySplit", circle, 3, 1.5f, 1.5f, typeof(EnemyExplosion)).GetComponent<EnemyExplosion>().EnemyName = "EnemySmall";
        MakeEnemy<Enemy>("EnemyElectric", circle, 2, 2, 1.5f, typeof(WaveExplosion)).GetComponent<WaveExplosion>().WavePrefabName = "ElectricWave";
        MakeEnemy<Enemy>("EnemyFlame", circle, 2, 2, 1.5f, typeof(WaveExplosion)).GetComponent<WaveExplosion>().WavePrefabName = "FlameWave";
        MakeEnemy<Enemy>("EnemyWeapon", circle, 2, 2, 1.5f, typeof(WeaponExplosion)).GetComponent<WeaponExplosion>().WeaponConfigList = new List<WeaponEnhancementConfig>
        {
            new WeaponEnhancementConfig { WeaponName = "FollowBullet", WeaponType = Player.EWeaponType.Bullet },
            new WeaponEnhancementConfig { WeaponName = "BombRocket", WeaponType = Player.EWeaponType.Bullet },
            new WeaponEnhancementConfig { WeaponName = "SplashBulletMedium", WeaponType = Player.EWeaponType.Bullet },
            new WeaponEnhancementConfig { WeaponName = "LaserBlue", WeaponType = Player.EWeaponType.Laser },
        };
        // The turret's spin: reversed, sped up by a half, back to normal.
        foreach (var (name, type, factor) in new[] { ("EnemyReverse", PlayerRotateExplosion.ESetFactorType.Multiple, -1f), ("EnemyHaste", PlayerRotateExplosion.ESetFactorType.Add, 0.5f), ("EnemyCalm", PlayerRotateExplosion.ESetFactorType.Set, 1f) })
        {
            PlayerRotateExplosion rotate = MakeEnemy<Enemy>(name, circle, 2, 2, 1.5f, typeof(PlayerRotateExplosion)).GetComponent<PlayerRotateExplosion>();
            rotate.SetFactorType = type;
            rotate.PlayerRotateFactor = factor;
        }

        // The arsenal's dummy: it stands where WeaponArea puts it (no site gives it a mover).
        MakeEnemy<Enemy>("EnemyRect", typeof(BoxCollider2D), 3, 0, 0).GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);

        // Blinks in from the blink site, then raises its shield and charges the laser from firePos.
        BossBlinkShooter shooter = MakeEnemy<BossBlinkShooter>("BossBlinkShooter", circle, 20, 1.5f, 10);
        MakeBoss(shooter, 1.5f);
        Make("firePos", shooter.transform).transform.localPosition = new Vector3(0, 1.6f, 0);
        Make("laser", shooter.transform, typeof(LineRenderer));
        MakeEnemyShield(shooter.transform, 6, 2.2f);
        shooter.BlinkShooterSetting = new BlinkShooterSetting
        {
            BlinkStartEffect = "BlinkStart",
            BlinkEndEffect = "BlinkEnd",
            BlinkSound = Sound("Blink"),
            SmallExplosionEffect = "BossSmallExplosion",
            SmallExplosionSound = smallExplosion,
        };
        shooter.BlinkShooterAttackSetting = new BlinkShooterAttackSetting
        {
            StartChargeEffect = "ChargeStart",
            ChargingEffect = "Charging",
            EndChargeEffect = "ChargeEnd",
            StartChargeSound = Sound("StartCharge"),
            ChargingSound = Sound("Charging"),
            EndChargeSound = Sound("EndCharge"),
            StopChargeSound = Sound("StopCharge"),
        };

        // Circles the turret, summoning a chaser at each child of SummonSite; two engine trails.
        BossCarrier carrier = MakeEnemy<BossCarrier>("BossCarrier", circle, 30, 1.5f, 10);
        MakeBoss(carrier, 1.8f);
        Transform summonSite = Make("SummonSite", carrier.transform).transform;
        Transform trail = Make("trail", carrier.transform.Find("body")).transform;
        for (int i = 0; i < 2; i++)
        {
            Make("site" + i, summonSite).transform.localPosition = new Vector3(4 * i - 2, 0, 0);
            Make("engine" + i, trail, typeof(TrailRenderer)).transform.localPosition = new Vector3(1.6f * i - 0.8f, -1.5f, 0);
        }
        carrier.CarrierSetting = new CarrierSetting
        {
            RandomSummonEnemiesList = new List<string> { "EnemySmall", "EnemyNormal" },
            SummonEffect = "Summon",
            SummonSound = Sound("Summon"),
            SmallExplosionEffect = "BossSmallExplosion",
            SmallExplosionSound = smallExplosion,
            SummonPeriod = 6,
        };
    }

    /// <summary>
    /// A bar for the world canvas: the dark fill on its root, the "Progress" fill (and the
    /// "HPText" of a TextHPBar).
    /// </summary>
    static void MakeHPBar(string name, Type bar)
    {
        GameObject go = Prefab(name, typeof(RectTransform), typeof(Image), bar);
        MakeUI("Progress", go.transform, typeof(Image));
        if (bar == typeof(TextHPBar))
        {
            MakeUI("HPText", go.transform, typeof(TextMeshProUGUI));
        }
    }

    /// <summary>
    /// The six sites the waves name, as children of the creator's object (at the turret's origin).
    /// The line sites spawn at their children above the screen; the enemies walk down to the
    /// LineBoundary. The blink site's trigger (on the TargetScanner layer, which meets only
    /// enemies) is smaller than the blink radius of 10, so a blinker lands outside it and comes in
    /// again.
    /// </summary>
    static EnemyCreator BuildEnemyCreator(GameObject main)
    {
        T MakeSite<T>(params float[] lineXs) where T : EnemySite
        {
            GameObject go = Make(typeof(T).Name, main.transform, typeof(T));
            foreach (float x in lineXs)
            {
                Make("born" + x, go.transform).transform.localPosition = new Vector3(x, 12, 0);
            }
            return go.GetComponent<T>();
        }

        EnemyCreator creator = main.GetComponent<EnemyCreator>();
        creator.RandomCircleSite = MakeSite<RandomCircleSite>();
        creator.NearLineSite = MakeSite<NearLineSite>(-4, -2, 0, 2, 4);
        creator.OrbitalSite = MakeSite<OrbitalSite>();
        creator.FarLineSite = MakeSite<FarLineSite>(-14, -11, -8, 8, 11, 14);
        creator.RandomCircleBlinkSite = MakeSite<RandomCircleBlinkSite>();
        creator.RandomCircleBlinkSite.gameObject.layer = CommonValue.Layer_TargetScanner;
        CircleCollider2D trigger = creator.RandomCircleBlinkSite.gameObject.AddComponent<CircleCollider2D>();
        trigger.radius = 7;
        trigger.isTrigger = true;
        // Stasis enemies stand inside the screen, where bullets can hurt them.
        creator.StasisCircleSite = MakeSite<StasisCircleSite>();
        creator.StasisCircleSite.Radius = 8;
        return creator;
    }

    /// <summary>
    /// Story mode always plays stage index 0 (storyBtn sets it, OK replays it), so its waves carry
    /// the progression: each one runs only at the GameStages its conditions name. 0 is the
    /// tutorial; new kinds join from 1, 2 and 3; bosses come at GameStages % 5 == 3 (BossCarrier)
    /// and % 5 == 4 (BossBlinkShooter) and end the stage when killed.
    /// </summary>
    static void BuildStages(StageProgress progress)
    {
        AudioSet warn = Sound("WaveWarn"), bossWarn = Sound("BossWarn");

        EnemyWave MakeWave(Site site, float start, float period, int count, string title, string[] enemies, params EnemyWaveSetting[] conditions)
        {
            return new EnemyWave
            {
                Comment = site + ": " + string.Join(", ", enemies),
                EnemyWaveSettingList = new List<EnemyWaveSetting>(conditions),
                BornSiteType = site,
                StartTime = start,
                Period = period,
                Count = count,
                WaveTitle = title,
                WaveWarnSound = title == null ? null : warn,
                EnemyPrefabNameList = new List<string>(enemies),
            };
        }

        EnemyWaveSetting When(EnemyWaveSetting.ECalculateType calculate, string factor1, EnemyWaveSetting.ECompareType compare, string factor2)
        {
            return new EnemyWaveSetting { Calculate = calculate, Factor1 = factor1, Compare = compare, Factor2 = factor2 };
        }

        EnemyWaveSetting From(int stage)
        {
            return When(EnemyWaveSetting.ECalculateType.None, null, EnemyWaveSetting.ECompareType.GreaterOrEqualThan, stage.ToString());
        }

        // One boss, once, at the GameStages where GameStages % 5 == index.
        EnemyWave BossWave(Site site, string boss, string title, int index)
        {
            EnemyWave wave = MakeWave(site, 5, 1, 1, title, new[] { boss }, When(EnemyWaveSetting.ECalculateType.Mod, "5", EnemyWaveSetting.ECompareType.Equal, index.ToString()));
            wave.Duration = 0;
            wave.WaveWarnSound = bossWarn;
            return wave;
        }

        List<EnemyWave> waves = new List<EnemyWave>
        {
            MakeWave(Site.RandomCircle, 0, 3, 1, "Here they come", new[] { "EnemyNormal" }, When(EnemyWaveSetting.ECalculateType.None, null, EnemyWaveSetting.ECompareType.BetweenOrEqual, "0|2")),
            MakeWave(Site.RandomCircle, 4, 5, 1, null, new[] { "EnemySkin", "EnemyBig" }, From(1)),
            MakeWave(Site.NearLine, 6, 6, 2, "From above", new[] { "EnemyNormal", "EnemySpinner" }, From(1)),
            MakeWave(Site.Orbital, 9, 5, 1, "Orbiters", new[] { "EnemyWander" }, From(1)),
            MakeWave(Site.RandomCircle, 2, 5, 1, "Volatile", new[] { "EnemyBullets", "EnemySplit", "EnemyElectric", "EnemyFlame" }, From(2)),
            MakeWave(Site.FarLine, 12, 4, 2, "Far lanes", new[] { "EnemyWeapon", "EnemyReverse", "EnemyHaste", "EnemyCalm" }, From(2)),
            MakeWave(Site.StasisCircle, 3, 8, 1, "Shields up", new[] { "EnemyShielded" }, From(3)),
            MakeWave(Site.RandomCircleBlink, 14, 6, 1, "Blinkers", new[] { "EnemyNormal", "EnemySkin" }, From(3)),
            BossWave(Site.Orbital, "BossCarrier", "Boss: Carrier", 3),
            BossWave(Site.RandomCircleBlink, "BossBlinkShooter", "Boss: Blink Shooter", 4),
        };
        progress.EasyStageSettingList = new List<StageSetting> { new StageSetting { TimeLimit = 25, WaveList = waves } };
        progress.NormalStageSettingList = new List<StageSetting>();
        progress.InsaneStageSettingList = new List<StageSetting>();
        progress.EndlessStageSettingList = new List<StageSetting>();
        progress.SuivivalStageSetting = progress.SuivivalStageSetting100 = new StageSetting { TimeLimit = 40, WaveList = waves };
        progress.BonusStageSetting = new StageSetting
        {
            TimeLimit = 20,
            WaveList = new List<EnemyWave>
            {
                MakeWave(Site.RandomCircle, 0, 1.5f, 2, "Bonus", new[] { "EnemyNormal", "EnemySkin" }),
                MakeWave(Site.Orbital, 3, 3, 1, null, new[] { "EnemyWander" }),
            },
        };
        // Spawn periods shrink by GameStages squared over this: 0.94 at 5, 0.75 at 10, the floor of
        // 0.1 at 19.
        progress.MaxStagesToMaxDifficulty = 400;
        progress.BonusStagePeriod = 3;
        progress.BonusStageIndex = 1;
    }
}
