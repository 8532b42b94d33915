using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DigitalRuby.ThunderAndLightning;
using static World;
using EType = EnhancementSettingConfig.EEnhancementType;

/// <summary>Charge, shop, arsenal, weapons, enhancements, survival.</summary>
public class ShopAndWeaponsTests
{
    const string Mode = "Canvas/StageUI/Mode/", Shop = Mode + "shopBG/", Arsenal = "Canvas/StageUI/Weapon/";
    const string Story = Mode + "btnContent/storyBtn", BuyBtn = Shop + "desc/buy", Cost = BuyBtn + "/moneyText", Lv = Shop + "desc/content/level";
    const string Title = "Canvas/StageUI/Progress/StageTitle", Equip = Arsenal + "descBG/btnBuy", Survival = Mode + "btnContent/survivalBtn";

    /// <summary>The tutorial stage (no waves, the turret still at 58 degrees) with the weapon.</summary>
    static void Stage(string weapon)
    {
        W = Boot(d => d.PossessWeaponEnhancementList.Add(d.SelectedWeapon = weapon));
        Click(Story);
    }

    /// <summary>The world booted last.</summary>
    static World W;

    static void Do(string command) => W.Do(command);

    static void Click(string path) => Do("click " + path);

    static int Level(EType type) => W.Save.EnhancementLevelDict[(int)type];

    static List<T> InLayer<T>(Transform layer, string name) where T : Component =>
        Enumerable.Range(0, layer.childCount).Select(layer.GetChild).Where(c => c.name == name).Select(c => c.GetComponent<T>()).ToList();

    static List<T> Bullets<T>(string name) where T : Component => InLayer<T>(Layers.BulletLayer, name);

    static List<Transform> Effects(string name) => InLayer<Transform>(Layers.EffectLayer, name);

    static List<Enemy> Dummies => InLayer<Enemy>(Layers.EnemyLayer, "EnemyRect");

    /// <summary>An enemy spawned as the code does (the arsenal's still dummy by default), 20 HP.</summary>
    static Enemy Target(Vector3 pos, string kind = "EnemyRect")
    {
        Enemy e = Factory.Instantiate(kind, pos, Quaternion.identity, Layers.EnemyLayer).GetComponent<Enemy>();
        e.GetHPContainer.ExtraMaxHP = 20 - e.GetHPContainer.MaxHP;
        e.GetHPContainer.Recover(true);
        return e;
    }

    static float Lost(Enemy e) => (float)Math.Round(20 - e.GetHPContainer.HP, 3);

    [Fact]
    public void HeldFireballChargesAndFiresBiggerAndHarder()
    {
        Stage("Fireball");
        // The Fireball a release fires after holding for seconds.
        (float Power, float Damage, float Scale) Shot(string seconds, int maxPowerEffects)
        {
            Do("press");
            Do("wait " + seconds);
            Assert.Equal(maxPowerEffects, Effects("MaxPowerEffect").Count);
            Do("release");
            Bullet b = Bullets<Bullet>("Fireball").Last();
            return (b.GetChargingPower, b.GetFactoredDamage, b.transform.localScale.x);
        }
        var quick = Shot("0", 0);
        var half = Shot("0.55", 0);
        var full = Shot("2", 1);

        Assert.True(quick.Power < 0.05f);
        Assert.InRange(half.Power, 0.45f, 0.55f);
        Assert.Equal(1, full.Power);
        Assert.Equal(2 + 4 * half.Power, half.Damage, 3);
        Assert.Equal(6, full.Damage, 3);
        Assert.Equal(2.5f, full.Scale, 3);
    }

    [Fact]
    public void ShopTabsShowCostsAndABuyUpgradesTheNextStage()
    {
        W = new World();
        foreach (var (tab, name, cost) in new[] { ("tabClipsize", "Clip Size", "200"), ("tabShield", "Shield", "400"), ("tabDamage", "Damage", "300") })
        {
            Click(Shop + "content/" + tab);
            Assert.Equal(name, Text(Shop + "desc/content/name"));
            Assert.Equal("Lv. 0", Text(Lv));
            Assert.Equal(cost, Text(Cost));
        }

        Click(BuyBtn);
        Assert.Equal("300", Text(Mode + "money/text"));
        Assert.Equal("Lv. 1", Text(Lv));
        Assert.Equal("450", Text(Cost));
        Assert.Equal((1, 1), (Level(EType.UpgradeDamage), Level(EType.Launcher)));
        // Too poor for 450: disabled, and a click changes nothing.
        Assert.False(W.Find<Button>(BuyBtn).interactable);
        Click(BuyBtn);
        Assert.Equal((300, 1), (W.Save.Money, Level(EType.UpgradeDamage)));

        // The next stage: the level-1 launcher's two bullets, damage factor 0.9 x 1.1.
        Click(Story);
        SplashLauncher launcher = (SplashLauncher)Turret.CurrentLauncher;
        Assert.Equal(2, launcher.BulletCount);
        Assert.Equal(0.9f * 1.1f, launcher.AllDamageFactor, 4);
        Assert.Equal(new[] { false, true, false }, launcher.TurretModelList.Take(3).Select(m => m.activeSelf));

        // Guide step 3: the shop's mask shows on the third menu visit until a buy.
        W = Boot(d => d.MainMenuCount = 2);
        Assert.True(Shown(Shop + "desc/guide3mask"));
        Click(BuyBtn);
        Assert.False(Shown(Shop + "desc/guide3mask"));
        Assert.Equal(3, W.Save.MainMenuCount);
        Assert.Equal(5, W.Find<Transform>(Shop.TrimEnd('/')).GetSiblingIndex());
    }

    [Fact]
    public void ShopBuyFollowsTheMoneyWheneverTheModeScreenShows()
    {
        // The arsenal spends all 600: back on the menu, Buy (300) is disabled and a click refused.
        W = new World();
        Click(Mode + "btnWeapon");
        Do("wait 0.5");
        Click(Arsenal + "rightArrow");
        Click(Arsenal + "rightArrow");
        Click(Equip);
        Click(Arsenal + "btnClose");
        Do("wait 0.5");
        Assert.False(W.Find<Button>(BuyBtn).interactable);
        Click(BuyBtn);
        Assert.Equal((0, "Lv. 0"), (W.Save.Money, Text(Lv)));

        // A clear pays 300: back on the menu, Buy is enabled without a tab click.
        Click(Story);
        W.ClearStage(3);
        Click("Canvas/StageUI/Clear/btnContent/btnBack");
        Assert.True(W.Find<Button>(BuyBtn).interactable);
    }

    [Fact]
    public void ShopCostCurveAndLinkedUpgradeOnLevelOneAndEveryFifth()
    {
        W = Boot(d =>
        {
            d.Money = 100000;
            d.EnhancementLevelDict[(int)EType.UpgradeDamage] = 4;
            d.EnhancementLevelDict[(int)EType.Launcher] = 4;
        });
        int money = 100000;
        // Buys the next levels at their costs, checking the linked level after each.
        void Buy(string tab, EType linked, int[] costs, int[] linkedLevels)
        {
            Click(Shop + "content/" + tab);
            for (int i = 0; i < costs.Length; i++)
            {
                Assert.Equal(costs[i].ToString(), Text(Cost));
                Click(BuyBtn);
                Assert.Equal(money -= costs[i], W.Save.Money);
                Assert.Equal(linkedLevels[i], Level(linked));
            }
        }
        // ceil((200 + 75 L) x (1 + L / 8)); Advanced Reloading rises on levels 1 and 5 only.
        Buy("tabClipsize", EType.UpgradeReloadRate, new[] { 200, 310, 438, 585, 750, 935 }, new[] { 1, 1, 1, 1, 2, 2 });
        Assert.Equal("Lv. 6", Text(Lv));
        // The granted Energy Shield stays at 1 on Shield level 1 and rises on level 5.
        Buy("tabShield", EType.Shield, new[] { 400, 585, 800, 1045, 1320 }, new[] { 1, 1, 1, 1, 2 });
        // Damage level 5 leaves the Launcher at its cap of 4.
        Buy("tabDamage", EType.Launcher, new[] { 1050 }, new[] { 4 });
        // Each buy replaced its saved enhancement.
        Assert.Equal(5, W.Save.EnhancementsList.Count);

        // The next stage: six extra rounds and a reload 20% shorter.
        Click(Story);
        Assert.Equal(6 + 4 + 6, Turret.CurrentLauncher.GetClip.GetMaxClipSize);
        Assert.Equal(0.2f, Turret.CurrentLauncher.GetClip.ReloadPeriodFactor, 4);
    }

    /// <summary>The arsenal's buy button: sprite, + when it can be pressed, and its shown text.</summary>
    static string BuyState()
    {
        string text = new[] { "/moneyText", "/useText", "/selectedText" }.Where(t => Shown(Equip + t)).Select(t => Text(Equip + t)).Single();
        return W.Find<Image>(Equip).sprite.name + (W.Find<Button>(Equip).interactable ? "+" : "-") + text;
    }

    [Fact]
    public void ArsenalBrowsesBuysEquipsAndTestFiresAtDummies()
    {
        W = new World();
        Do("swipe " + Mode + "weaponGesture 0 -200");
        Do("wait 0.5");
        Assert.False(Shown(Mode));
        Assert.Equal(Quaternion.Euler(0, 0, 90), Turret.CurrentLauncher.transform.rotation);
        Assert.Equal(new[] { new Vector2(-10, 3), new Vector2(-10, 0), new Vector2(-10, -3) }, Dummies.Select(e => (Vector2)e.transform.position));

        // Browse all eight: text, button state, arrows hidden at the ends.
        string[] names = { "Cannon", "Demolition Bomb", "Homing Missile", "Energy Ball", "Laser", "Lightning Ball", "Chain Lightning", "Fireball" };
        string[] states = { "btn_equipped-Equipped", "btn_buy+300", "btn_buy+600", "btn_nomoney-900", "btn_nomoney-1200", "btn_nomoney-1600", "btn_nomoney-2200", "btn_nomoney-3000" };
        for (int i = 0; i < 8; i++)
        {
            if (i > 0) Click(Arsenal + "rightArrow");
            Assert.StartsWith("Equip <color=#0654E7>" + names[i] + "</color>", Text(Arsenal + "descBG/desc"));
            Assert.Equal(states[i], BuyState());
            Assert.Equal((i > 0, i < 7), (Shown(Arsenal + "leftArrow"), Shown(Arsenal + "rightArrow")));
        }

        // Buy BombRocket: paid, owned, selected; then the Cannon's Equip selects it.
        for (int i = 0; i < 6; i++) Click(Arsenal + "leftArrow");
        Click(Equip);
        Assert.Equal("btn_equipped-Equipped", BuyState());
        Assert.Equal(("300", 300), (Text(Arsenal + "money/text"), W.Save.Money));
        Assert.Equal(new[] { "NormalBullet", "BombRocket" }, W.Save.PossessWeaponEnhancementList);
        Assert.Equal("BombRocket", W.Save.SelectedWeapon);
        Click(Arsenal + "leftArrow");
        Assert.Equal("btn_equip+Equip", BuyState());
        Click(Equip);
        Assert.Equal(("NormalBullet", 300), (W.Save.SelectedWeapon, W.Save.Money));
        Click(Arsenal + "rightArrow");
        Click(Equip);

        // A killed dummy is back a second later; the shoot mask fires and refills.
        Do("wait 2");
        bool Top() => Dummies.Any(e => e.IsAlive && e.transform.position.y == 3);
        Dummies.First(e => e.transform.position.y == 3).GetHPContainer.Kill();
        Do("wait 0.9");
        Assert.False(Top());
        Do("wait 0.2");
        Assert.True(Top());
        int shots = Bullets<Bullet>("BombRocket").Count;
        Click(Arsenal + "shootMask");
        Assert.Equal(shots + 1, Bullets<Bullet>("BombRocket").Count);
        Assert.True(Turret.CurrentLauncher.GetClip.IsClipFull);

        // Swipe up closes it: the menu returns, turret and dummies are gone.
        Do("swipe " + Arsenal + "shootMask 0 200");
        Do("wait 0.5");
        Assert.Equal((false, true), (Shown(Arsenal), Shown(Mode)));
        Assert.Null(Turret);
        Assert.Empty(Dummies);

        // The button opens it too, and the next stage fires the selected weapon.
        Click(Mode + "btnWeapon");
        Do("wait 0.5");
        Assert.Equal(3, Dummies.Count);
        Click(Arsenal + "btnClose");
        Do("wait 0.5");
        Click(Story);
        Assert.Equal("BombRocket", Turret.CurrentWeaponName);
    }

    /// <summary>Fires once at targets placed by f(facing, right), then checks them after the wait.</summary>
    static void FireAt(string weapon, string wait, Func<Vector3, Vector3, Vector3[]> f, Action<Enemy[]> check)
    {
        Stage(weapon);
        Transform launcher = Turret.CurrentLauncher.transform;
        Enemy[] targets = f(launcher.up, launcher.right).Select(p => Target(p)).ToArray();
        Do("tap");
        Do("wait " + wait);
        check(targets);
    }

    [Fact]
    public void EachOfTheEightWeaponsDoesWhatItsClassSays()
    {
        FireAt("NormalBullet", "0.6", (d, p) => new[] { 6 * d }, t => Assert.Equal(1, Lost(t[0])));
        // AOE: 2 to both targets within Radius 3 of the hit, none to the far one.
        FireAt("BombRocket", "0.8", (d, p) => new[] { 6 * d, 6 * d + 2 * p, 6 * d + 5 * p }, t => Assert.Equal(new[] { 2f, 2, 0 }, t.Select(Lost)));
        // Homing on a target 20 degrees off the facing, which a straight shot misses.
        FireAt("FollowBullet", "1.5", (d, p) => new[] { Quaternion.Euler(0, 0, 20) * d * 8 }, t => Assert.Equal(1.2f, Lost(t[0])));
        // Its fuse bursts it into a ring of eight half-damage bullets.
        FireAt("SplashBulletMedium", "0.85", (d, p) => new Vector3[0], t =>
        {
            List<Bullet> ring = Bullets<Bullet>("NormalBullet");
            Assert.Equal(8, ring.Count);
            Assert.All(ring, b => Assert.Equal(0.5f, b.GetFactoredDamage, 3));
            Assert.True(ring.Aggregate(Vector2.zero, (sum, b) => sum + b.Rigid2D.velocity.normalized).magnitude < 0.01f);
        });
        // The beam hits every target on it, none beside it, and fades.
        FireAt("LaserBlue", "0.1", (d, p) => new[] { 4 * d, 8 * d, 12 * d, 6 * d + 2 * p }, t =>
        {
            Assert.Equal(new[] { 3f, 3, 3, 0 }, t.Select(Lost));
            Host.Wait(0.8f);
            Assert.Empty(Bullets<Laser>("LaserBlue"));
        });
        // A bolt to as many targets in range as launcher bullets (1): 3 damage a second.
        FireAt("LightningBall", "1", (d, p) => new[] { 5 * d + 1.5f * p, 5 * d - 1.5f * p }, t =>
        {
            Enemy linked = t.Single(e => Lost(e) > 0);
            Assert.Equal(3, Lost(linked), 0);
            Assert.Equal(linked.transform.position, Bullets<LightningBoltPrefabScript>("Lightning").Single().Destination.transform.position);
        });
        // Two balls on one enemy: the bolt that finds it killed by the other lets go at once, so
        // the next bolt drawn from the pool keeps its own target.
        Stage("LightningBall");
        Enemy prey = Target(5 * Turret.CurrentLauncher.transform.up);
        Do("tap");
        Do("wait 0.1");
        Do("tap");
        for (int i = 0; i < 60 && Bullets<Lightning>("Lightning").Count(b => b.gameObject.activeSelf) < 2; i++)
            Do("wait 0.0167");
        prey.GetHPContainer.Damage(prey.GetHPContainer.HP - 0.01f);
        Do("wait 0.0167");
        Assert.False(prey.IsAlive);
        Lightning next = Factory.Instantiate("Lightning", Vector3.zero, Quaternion.identity, Layers.BulletLayer).GetComponent<Lightning>();
        Do("wait 0.0167");
        Assert.True(next.gameObject.activeSelf);
        // The first target on the beam takes 4, one neighbour 60% of it, no more.
        FireAt("LaserLightning", "0.05", (d, p) => new[] { 6 * d, 6 * d + 3 * p, 6 * d - 3 * p, 12 * d }, t =>
        {
            Assert.Equal(new[] { 4, 0, 2.4f, 0 }, new[] { Lost(t[0]), Math.Min(Lost(t[1]), Lost(t[2])), Math.Max(Lost(t[1]), Lost(t[2])), Lost(t[3]) });
            Assert.Equal(2, Bullets<InstanceLightning>("InstanceLightning").Count);
        });
        // A quick Fireball dies into an area burning about 2 a second.
        FireAt("Fireball", "1.3", (d, p) => new[] { 5 * d, 5 * d + 2.2f * p }, t =>
        {
            Assert.Single(Effects("FireballExplosion"));
            float burnt = Lost(t[1]);
            Assert.InRange(burnt, 1, 2.5f);
            Host.Wait(2.5f);
            Assert.InRange(Lost(t[1]), burnt + 2, burnt + 4);
            Assert.Empty(Effects("FireballExplosion"));
        });
    }

    [Fact]
    public void ShieldKillsAndReturnsAfterCdLessUpgradeWavesStopOrBurn()
    {
        // Two Shield upgrades (the second bought with just its cost): the shield is back 1 s sooner.
        W = Boot(d => d.Money = 400 + 585);
        Click(Shop + "content/tabShield");
        Click(BuyBtn);
        Click(BuyBtn);
        Assert.Equal(0, W.Save.Money);
        Click(Story);
        Do("wait 1.1");
        Shield shield = Layers.ShieldLayer.GetComponentInChildren<Shield>();
        Collider2D ring = shield.GetComponent<Collider2D>();
        Assert.True(shield.IsActive);
        Enemy touching = Target(new Vector3(0, -2.8f, 0));
        Do("wait 0.05");
        Assert.Equal((false, 0f, false), (touching.IsAlive, shield.GetHPContainer.HP, ring.enabled));

        // ElectricWave: an enemy walking in stands still 2.45 s, then walks again.
        Enemy walker = Target(Vector3.zero, "EnemyNormal");
        Creator.RandomCircleSite.GiveEnemyMover(walker);
        walker.transform.position = new Vector3(-6, 0, 0);
        Do("wait 0.1");
        void Wave(int level) => Turret.GainEnhancement(MainScene.Instance.EnhancementSetting.GetEnhancement(EType.Wave, level));
        Wave(0);
        Do("wait 0.05");
        Vector3 stopped = walker.transform.position;
        Do("wait 2.3");
        Assert.Equal(stopped, walker.transform.position);
        Do("wait 0.6");
        Assert.True(walker.transform.position.x > stopped.x + 0.1f);

        // FlameWave: everything within its reach takes its 3 damage.
        Enemy far = Target(new Vector3(-12, 0, 0));
        Wave(1);
        Do("wait 0.05");
        Assert.Equal((3f, 0f), (Lost(walker), Lost(far)));
        walker.GetHPContainer.Kill();

        // Back 11 s after it fell (10.9 s have passed), not 12, with its HP.
        Do("wait 7.75");
        Assert.False(ring.enabled);
        Do("wait 0.2");
        Assert.Equal((true, 1f), (ring.enabled, shield.GetHPContainer.HP));
    }

    [Fact]
    public void FiveShieldBuysGiveTheNextStageATwoHPShield()
    {
        // 400 + 585 + 800 + 1045 + 1320: the fifth buy raises Energy Shield to level 2.
        W = Boot(d => d.Money = 4150);
        Click(Shop + "content/tabShield");
        for (int i = 0; i < 5; i++) Click(BuyBtn);
        Assert.Equal((0, 2), (W.Save.Money, Level(EType.Shield)));
        Click(Story);
        Do("wait 1.1");
        Shield shield = Layers.ShieldLayer.GetComponentInChildren<Shield>();
        // It holds after the first enemy touching it and drops after the second.
        foreach (bool up in new[] { true, false })
        {
            Enemy touching = Target(new Vector3(0, -2.8f, 0));
            Do("wait 0.05");
            Assert.Equal((false, up), (touching.IsAlive, shield.IsActive));
        }
    }

    [Fact]
    public void SurvivalAfterTheTransitionAndBonusStageAtGameStagesOne()
    {
        W = Boot(d => d.GameStages = 1);
        Click(Survival);
        Animator transition = W.Find<Animator>(Mode + "zhuanchang");
        Assert.Equal((true, "zhuanchang"), (transition.gameObject.activeSelf, transition.CurrentState));
        Do("wait 0.95");
        Assert.Null(Turret);
        Do("wait 0.1");
        Assert.False(transition.gameObject.activeSelf);
        Assert.Equal("Stage Bonus", Text(Title));
        Assert.Equal("LightningBall", Turret.CurrentWeaponName);

        // The clip refills a round every 0.22 s instead of 2.2 s.
        Clip clip = Turret.CurrentLauncher.GetClip;
        Do("tap");
        Do("wait 0.3");
        Assert.Equal(8, clip.CurrentClip);
        Do("wait 0.4");
        Assert.Equal(10, clip.CurrentClip);
    }

    /// <summary>Loses the stage at once (no revives left) and goes back to the mode screen.</summary>
    static void LoseAndGoBack()
    {
        Turret.GetHPContainer.Kill();
        Do("wait 7");
        Click("Canvas/StageUI/Clear/btnContent/btnBack");
    }

    [Fact]
    public void StoryAndSurvivalEachPlayTheirOwnStagesWhicheverComesFirst()
    {
        // Survival after a lost story stage: bonus stage 4 still starts.
        W = Boot(d => { d.GameStages = 4; d.RespawnLimit = 0; });
        Click(Story);
        LoseAndGoBack();
        Click(Survival);
        Do("wait 1.05");
        Assert.Equal("Stage Bonus", Text(Title));

        // Story after a lost survival stage: the story's 25 s timer, 8% at 2 s (survival's 40 s: 5%).
        W = Boot(d => { d.GameStages = 2; d.RespawnLimit = 0; });
        Click(Survival);
        Do("wait 1.05");
        LoseAndGoBack();
        Click(Story);
        Do("wait 2");
        Assert.Equal("8%", Text("Canvas/StageUI/Progress/progress/progressSlider/Handle/progressText"));
    }

    [Fact]
    public void BonusStagesGiveAWeaponNotOwnedOthersKeepTheSelectedOne()
    {
        foreach (var (stages, title, weapon) in new[] { (4, "Stage Bonus", "LaserLightning"), (2, "Stage 3", "BombRocket") })
        {
            W = Boot(d =>
            {
                d.GameStages = stages;
                d.PossessWeaponEnhancementList = MainScene.Instance.EnhancementSetting.WeaponEnhancementConfig.Select(c => c.WeaponName).ToList();
                d.PossessWeaponEnhancementList.Remove("LaserLightning");
                d.SelectedWeapon = "BombRocket";
            });
            Click(Survival);
            Do("wait 1.05");
            Assert.Equal((title, weapon), (Text(Title), Turret.CurrentWeaponName));
        }
    }
}
