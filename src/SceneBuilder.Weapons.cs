using System;
using System.Collections.Generic;
using DigitalRuby.ThunderAndLightning;
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// The eight weapons the code names, in arsenal order: how each is fired, its ammo per shot and
    /// its price (600 starting money buys one of the first two).
    /// </summary>
    static readonly (string Name, Player.EWeaponType Type, int Ammo, int Price)[] s_weapons =
    {
        ("NormalBullet", Player.EWeaponType.Bullet, 1, 0),
        ("BombRocket", Player.EWeaponType.Bullet, 2, 300),
        ("FollowBullet", Player.EWeaponType.Bullet, 1, 600),
        ("SplashBulletMedium", Player.EWeaponType.Bullet, 2, 900),
        ("LaserBlue", Player.EWeaponType.Laser, 2, 1200),
        ("LightningBall", Player.EWeaponType.Bullet, 3, 1600),
        ("LaserLightning", Player.EWeaponType.Laser, 2, 2200),
        ("Fireball", Player.EWeaponType.Bullet, 3, 3000),
    };

    /// <summary>
    /// Launcher levels: level n turns on turret model n + 1 (model 0 is the bare turret).
    /// </summary>
    static readonly LauncherEnhancementConfig[] s_launcherLevels =
    {
        new LauncherEnhancementConfig { TurretModelIndex = 1, BulletsCount = 2, DamageFactor = 0.9f, AngleBetween = 8 },
        new LauncherEnhancementConfig { TurretModelIndex = 2, BulletsCount = 3, DamageFactor = 0.8f, AngleBetween = 8 },
        new LauncherEnhancementConfig { TurretModelIndex = 3, BulletsCount = 4, DamageFactor = 0.7f, AngleBetween = 7 },
        new LauncherEnhancementConfig { TurretModelIndex = 4, BulletsCount = 5, DamageFactor = 0.6f, AngleBetween = 6 },
    };

    /// <summary>
    /// The turret, the weapons and the effects they spawn, registered with the pool.
    /// </summary>
    static void BuildPlayerAndWeapons()
    {
        foreach (string effect in new[] { "ShootEffect", "MaxPowerEffect", "LevelUP", "PlayerExplosion", "BulletExplosion", "BombExplosion", "SplashExplosion", "LaserShoot", "LaserHit" })
        {
            Effect(effect);
        }
        // Kept until their owner lets them go: the charge glow (PowerAdder) and the smoke a
        // TrailTracker drags along.
        Prefab("ChargeEffect", typeof(ParticleSystem));
        Prefab("SmokeTrail", typeof(ParticleSystem));

        BuildPlayer();
        BuildBullets();
        BuildLasers();
        BuildShieldAndWaves();
    }

    static void BuildPlayer()
    {
        // The collider sits on the root, on the Player layer: an enemy touching it finds the Player.
        GameObject go = Prefab("Player", typeof(HPContainer), typeof(EXPContainer), typeof(CircleCollider2D));
        go.layer = CommonValue.Layer_Player;
        go.GetComponent<HPContainer>().MaxHP = 1;
        go.GetComponent<CircleCollider2D>().radius = 1.2f;
        EXPContainer exp = go.GetComponent<EXPContainer>();
        exp.LevelUPSound = Sound("LevelUP");
        exp.LevelUPSound2 = Sound("LevelUP2");
        exp.LevelUPEffectPrefabName = "LevelUP";
        exp.LevelUpEXPList = new List<LevelUpSetting>();
        foreach (float need in new float[] { 5, 15, 30, 60, 100, 160, 250 })
        {
            exp.LevelUpEXPList.Add(new LevelUpSetting { NeedEXP = need });
        }
        Make("body", go.transform);

        GameObject launcherObject = Make("launcher", go.transform, typeof(Clip), typeof(SplashLauncher), typeof(PowerAdder));
        Clip clip = launcherObject.GetComponent<Clip>();
        clip.MaxClip = 6;
        clip.AutoReloadPeriod = 2.2f;
        PowerAdder power = launcherObject.GetComponent<PowerAdder>();
        power.NeedChargeWeapon = new List<ChargeWeapon> { new ChargeWeapon { NeedChargeWeaponName = "Fireball", MaxChargeTime = 1.1f } };
        power.AddingEffect = "ChargeEffect";
        power.MaxPowerEffect = "MaxPowerEffect";
        power.MaxPowerSound = Sound("MaxPower");
        SplashLauncher launcher = launcherObject.GetComponent<SplashLauncher>();
        launcher.BulletCount = 1;
        launcher.AngleBetween = 7;
        launcher.ShootEffectPrefabName = "ShootEffect";
        launcher.EmptyClipSound = Sound("EmptyClip");
        launcher.BulletAmmoConsumeList = new List<BulletAmmoConsume>();
        foreach (var weapon in s_weapons)
        {
            launcher.BulletAmmoConsumeList.Add(new BulletAmmoConsume { BulletName = weapon.Name, AmmoConsume = weapon.Ammo });
        }
        // One model per launcher level, each with its muzzle ahead of the turret.
        launcher.TurretModelList = new List<GameObject>();
        for (int i = 0; i <= s_launcherLevels.Length; i++)
        {
            GameObject model = Make("model" + i, launcherObject.transform);
            Make("firePos", model.transform).transform.localPosition = new Vector3(0, 1.5f, 0);
            launcher.TurretModelList.Add(model);
        }

        Player player = go.AddComponent<Player>();
        player.WeaponType = Player.EWeaponType.Bullet;
        player.BulletPrefabName = "NormalBullet";
        player.LaserPrefabName = "LaserBlue";
        player.ExplosionEffectPrefabName = "PlayerExplosion";
        player.DieSound = Sound("PlayerDie");
    }

    /// <summary>
    /// A bullet: a moving body with one HP and a solid collider on the Bullet layer, so an enemy's
    /// OnCollisionEnter2D takes its damage and kills it. The components in first go before the
    /// Bullet, so a death handler among them runs while the bullet is still in place.
    /// </summary>
    static T MakeBullet<T>(string name, float damage, float speed, float radius, string explosion, params Type[] first) where T : Bullet
    {
        GameObject go = Prefab(name, typeof(Rigidbody2D), typeof(HPContainer), typeof(CircleCollider2D));
        go.layer = CommonValue.Layer_Bullet;
        go.GetComponent<HPContainer>().MaxHP = 1;
        go.GetComponent<CircleCollider2D>().radius = radius;
        foreach (Type type in first)
        {
            go.AddComponent(type);
        }
        T bullet = go.AddComponent<T>();
        bullet.Damage = damage;
        bullet.MoveSpeed = speed;
        bullet.ExplosionEffectPrefabName = explosion;
        bullet.LaunchSound = Sound(name + "Launch");
        bullet.DieSound = Sound(name + "Die");
        return bullet;
    }

    static void BuildBullets()
    {
        GameObject normal = MakeBullet<Bullet>("NormalBullet", 1, 14, 0.3f, "BulletExplosion", typeof(TrailRenderer)).gameObject;
        normal.AddComponent<TrailPoolCorrect>();

        GameObject bomb = MakeBullet<Bullet>("BombRocket", 2, 6, 0.4f, "BombExplosion").gameObject;
        bomb.AddComponent<AOEBullet>().Radius = 3;
        bomb.AddComponent<AccelerateBullet>().Accelerate = 15;
        bomb.AddComponent<TrailTracker>().TrailParticleName = "SmokeTrail";

        FollowBullet follow = MakeBullet<FollowBullet>("FollowBullet", 1.2f, 10, 0.3f, "BulletExplosion");
        follow.SearchEnemyAngle = 30;
        follow.ApproachEnemySpeed = 3;
        follow.gameObject.AddComponent<TrailTracker>().TrailParticleName = "SmokeTrail";

        // Bursts into a ring of plain bullets when it dies: on a hit or after its fuse.
        GameObject splash = MakeBullet<Bullet>("SplashBulletMedium", 1.5f, 10, 0.4f, "SplashExplosion", typeof(BulletsExplosion), typeof(TrailRenderer)).gameObject;
        splash.GetComponent<BulletsExplosion>().ConfigList = new List<BulletsExplosionConfig>
        {
            new BulletsExplosionConfig { WeaponType = Player.EWeaponType.Bullet, BulletPrefabName = "NormalBullet", BulletsCount = 8, DamageFactor = 0.5f },
        };
        splash.AddComponent<TrailPoolCorrect>();
        splash.AddComponent<DelayExplodeBullet>().Delay = 0.8f;

        // A slow ball that flies through enemies, shocking those in its scanner's reach every frame
        // (Damage is per second); one ball per shot, its reach growing with the launcher instead.
        Bullet ball = MakeBullet<Bullet>("LightningBall", 3, 4, 0.5f, "BulletExplosion");
        ball.IgnoreCollisionWithEnemy = true;
        ball.IgnoreAdvancedLauncher = true;
        Make("body", ball.transform);
        GameObject scanner = Make("LightningBall", ball.transform, typeof(CircleCollider2D), typeof(TargetScanner), typeof(LightningBall));
        scanner.layer = CommonValue.Layer_TargetScanner;
        CircleCollider2D reach = scanner.GetComponent<CircleCollider2D>();
        reach.isTrigger = true;
        reach.radius = 3;
        LightningBall lightningBall = scanner.GetComponent<LightningBall>();
        lightningBall.LightningPrefabName = "Lightning";
        lightningBall.FindTargetSound = Sound("LightningFindTarget");
        MakeBolt("Lightning", typeof(Lightning));

        // Charged: size and damage grow with the charge; it dies into a burning area whose DPS
        // Bullet.OnDie sets from its damage.
        Bullet fireball = MakeBullet<Bullet>("Fireball", 2, 8, 0.5f, "FireballExplosion");
        fireball.MaxChargePowerExtraDamage = 4;
        fireball.MaxChargePowerExtraScale = 1.5f;
        fireball.gameObject.AddComponent<TrailTracker>().TrailParticleName = "SmokeTrail";
        GameObject burn = Effect("FireballExplosion", 2.5f);
        burn.layer = CommonValue.Layer_TargetScanner;
        CircleCollider2D area = burn.AddComponent<CircleCollider2D>();
        area.isTrigger = true;
        area.radius = 2.5f;
        burn.AddComponent<PersistenceDamage>();
    }

    /// <summary>
    /// A bolt whose two ends are child objects the code moves.
    /// </summary>
    static void MakeBolt(string name, Type type)
    {
        GameObject go = Prefab(name, typeof(LightningBoltPrefabScript), type);
        LightningBoltPrefabScript bolt = go.GetComponent<LightningBoltPrefabScript>();
        bolt.Source = Make("Source", go.transform);
        bolt.Destination = Make("Destination", go.transform);
    }

    /// <summary>
    /// A laser: every child a beam (LineRenderer with LaserBeam); the first beam's width is the
    /// width of the box it damages along, and the fade of the beams returns it to the pool.
    /// </summary>
    static T MakeLaser<T>(string name, float damage, float fadeTime, params float[] widths) where T : Laser
    {
        GameObject go = Prefab(name);
        for (int i = 0; i < widths.Length; i++)
        {
            LineRenderer line = Make("beam" + i, go.transform, typeof(LineRenderer), typeof(LaserBeam)).GetComponent<LineRenderer>();
            line.startWidth = line.endWidth = widths[i];
        }
        T laser = go.AddComponent<T>();
        laser.Damage = damage;
        laser.FadeTime = fadeTime;
        laser.ShootEffect = "LaserShoot";
        laser.HitEffect = "LaserHit";
        laser.ShootSound = Sound(name + "Shoot");
        laser.HitSound = Sound(name + "Hit");
        return laser;
    }

    static void BuildLasers()
    {
        MakeLaser<Laser>("LaserBlue", 3, 0.83f, 0.6f, 1.2f);

        // One bolt to the first enemy on the beam, then a chain as long as the launcher's count.
        LaserLightning chain = MakeLaser<LaserLightning>("LaserLightning", 4, 0.3f, 0.2f);
        chain.IgnoreAdvancedLauncher = true;
        chain.LightningPrefabName = "InstanceLightning";
        chain.SeekTargetBoxWidth = 1;
        chain.SeekExtraTargetsRadius = 5;
        chain.ExtraTargetDamageFactor = 0.6f;
        MakeBolt("InstanceLightning", typeof(InstanceLightning));
    }

    static void BuildShieldAndWaves()
    {
        // The shield's trigger kills an enemy touching it; each level's shield ("EnergyShield",
        // "EnergyShield2", "EnergyShield3") has that many HP (shown on its card).
        for (int level = 1; level <= 3; level++)
        {
            GameObject shield = Prefab(level == 1 ? "EnergyShield" : "EnergyShield" + level, typeof(HPContainer), typeof(CircleCollider2D));
            shield.GetComponent<HPContainer>().MaxHP = level;
            CircleCollider2D ring = shield.GetComponent<CircleCollider2D>();
            ring.isTrigger = true;
            ring.radius = 2.5f;
            Make("Shield", shield.transform, typeof(FXV.FXVShield));
            Shield component = shield.AddComponent<Shield>();
            component.ShowSound = Sound("ShieldShow");
            component.HitSound = Sound("ShieldHit");
            component.DieSound = Sound("ShieldDie");
        }

        // A wave is a short-lived trigger circle: every enemy inside it when it appears is hit once.
        foreach (Type type in new[] { typeof(ElectricWave), typeof(FlameWave) })
        {
            GameObject go = Prefab(type.Name, typeof(CircleCollider2D), type, typeof(DelayDestroy));
            CircleCollider2D circle = go.GetComponent<CircleCollider2D>();
            circle.isTrigger = true;
            circle.radius = 7;
            go.GetComponent<DelayDestroy>().Delay = 0.5f;
            go.GetComponent<Wave>().ShowSound = Sound(type.Name);
            FlameWave flame = go.GetComponent<FlameWave>();
            if (flame != null)
            {
                flame.Damage = 3;
            }
        }
    }

    static EnhancementSettingConfig BuildEnhancementSetting()
    {
        EnhancementSettingConfig setting = new EnhancementSettingConfig
        {
            WeaponEnhancementConfig = new List<WeaponEnhancementConfig>(),
            // Cost = ceil((BasePrice + PricePerLevel x level) x (1 + factor x level)); a factor of
            // 1/8 is exact in float, so GetCost gives the exact prices: Damage 300, 450, 625...,
            // Clip Size 200, 310, 438..., Shield 400, 585, 800...
            EnhancementPriceSetting = new List<EnhancementPriceSetting>
            {
                new EnhancementPriceSetting { EnhancementType = EnhancementSettingConfig.EEnhancementType.UpgradeDamage, BasePrice = 300, PricePerLevel = 100, PriceMultiFactorPerLevel = 0.125f },
                new EnhancementPriceSetting { EnhancementType = EnhancementSettingConfig.EEnhancementType.UpgradeClipSize, BasePrice = 200, PricePerLevel = 75, PriceMultiFactorPerLevel = 0.125f },
                new EnhancementPriceSetting { EnhancementType = EnhancementSettingConfig.EEnhancementType.UpgradeShield, BasePrice = 400, PricePerLevel = 120, PriceMultiFactorPerLevel = 0.125f },
            },
            // Every fifth level of an upgrade also raises its linked enhancement.
            ExtraUpgradeLevel = 5,
            // Level 1 is granted on the first launch; shield upgrades raise it to 3.
            ShieldEnhancementConfig = new List<ShieldEnhancementConfig>
            {
                new ShieldEnhancementConfig { ShieldPrefab = "EnergyShield", CD = 12 },
                new ShieldEnhancementConfig { ShieldPrefab = "EnergyShield2", CD = 10 },
                new ShieldEnhancementConfig { ShieldPrefab = "EnergyShield3", CD = 8 },
            },
            LauncherEnhancementConfig = new List<LauncherEnhancementConfig>(s_launcherLevels),
            WaveEnhancementConfig = new List<WaveEnhancementConfig>
            {
                new WaveEnhancementConfig { WavePrefab = "ElectricWave", CD = 10 },
                new WaveEnhancementConfig { WavePrefab = "FlameWave", CD = 8 },
            },
            // Per level: +10% damage, +1 round, 10% shorter reload, 0.5 s shorter shield CD.
            UpgradeDamageEnhancementConfig = new List<UpgradeDamageEnhancementConfig> { new UpgradeDamageEnhancementConfig { UpgradeParams = "0.1" } },
            UpgradeClipSizeEnhancementConfig = new List<UpgradeClipSizeEnhancementConfig> { new UpgradeClipSizeEnhancementConfig { UpgradeParams = "1" } },
            UpgradeReloadRateEnhancementConfig = new List<UpgradeReloadRateEnhancementConfig> { new UpgradeReloadRateEnhancementConfig { UpgradeParams = "0.1" } },
            UpgradeShieldEnhancementConfig = new List<UpgradeShieldEnhancementConfig> { new UpgradeShieldEnhancementConfig { UpgradeParams = "0.5" } },
        };
        foreach (var weapon in s_weapons)
        {
            setting.WeaponEnhancementConfig.Add(new WeaponEnhancementConfig { WeaponName = weapon.Name, WeaponType = weapon.Type, Price = weapon.Price, Icon = Art(weapon.Name) });
        }
        return setting;
    }
}
