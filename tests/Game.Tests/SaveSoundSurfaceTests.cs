/*
 * Drives booted game worlds through scripted clicks and waits, then checks four areas: the save
 * file surviving a second boot, the crossfading of music players and the damping of repeated
 * sounds, an Easy Save 2 write and read of components, clips and textures, and assorted grid,
 * hand, camera, launcher, trail and beam behaviour. Show turns any value into comparable text,
 * Member reads a member or writes a distinct value into it by reflection, and Vary writes every
 * member listed in Es2Fields in that list's order. The ES2 round trip compares what was written
 * and what was read member by member through Show. Each test boots its own World, and Es2Fields is
 * the only shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ProGrids;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
using static World;
using static EnhancementSettingConfig;

// Save and load, sound, the Easy Save 2 converters, the rest of the surface.
public class SaveSoundSurfaceTests(ITestOutputHelper output)
{
    /// <summary>
    /// M and Wp already hold the "click " verb, so M + "btnWeapon" is a whole command; Clear is a
    /// bare path and is wrapped as $"click {Clear}/...".
    /// </summary>
    const string M = "click Canvas/StageUI/Mode/", Wp = "click Canvas/StageUI/Weapon/", Clear = "Canvas/StageUI/Clear/btnContent";

    // Each ES2 converter's members, in its order.
    static readonly Dictionary<string, string> Es2Fields = new Dictionary<string, string>
    {
        ["RectTransform"] = "hideFlags",
        ["LineRenderer"] = "startWidth endWidth widthMultiplier startColor endColor colorGradient positionCount useWorldSpace loop "
            + "numCornerVertices numCapVertices textureMode alignment enabled shadowCastingMode receiveShadows material sharedMaterial materials "
            + "sharedMaterials lightmapIndex realtimeLightmapIndex lightmapScaleOffset motionVectorGenerationMode realtimeLightmapScaleOffset "
            + "lightProbeUsage lightProbeProxyVolumeOverride probeAnchor reflectionProbeUsage sortingLayerName sortingLayerID sortingOrder positions",
        ["Text"] = "alignment horizontalOverflow verticalOverflow fontStyle hideFlags",
        ["CanvasRenderer"] = "hideFlags",
        ["AudioClip"] = "name samples channels frequency data",
        ["Texture2D"] = "data filterMode anisoLevel wrapMode mipMapBias",
    };

    // A value as text, deep enough to compare; object[] items keep their type.
    static string Show(object v) => v switch
    {
        null => "null",
        string s => s,
        Material m => $"Material({m.name} {m.color} {m.mainTextureScale})",
        Transform t => $"Transform({t.localPosition} {t.localScale})",
        GameObject g => "GameObject " + Show(g.transform),
        object[] a when a.GetType() == typeof(object[]) => "[" + string.Join(", ", a.Select(x => x?.GetType().Name + ":" + Show(x))) + "]",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]",
        _ when v is not Enum && v.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType != v.GetType() => v.GetType().Name + "(" + string.Join(" ", v.GetType().GetFields().Select(f => f.Name + "=" + Show(f.GetValue(v)))) + ")",
        _ => Convert.ToString(v, CultureInfo.InvariantCulture),
    };

    // Reads a member, or sets it unlike its default and, by its place i, unlike the others: one read out of order comes back wrong.
    static object Member(object o, string name, int i = 0)
    {
        // Positions are only ever read: this returns before any write, so Vary leaves them alone
        // and the round trip sets them itself with SetPositions.
        if (name == "positions")
            return Enumerable.Range(0, ((LineRenderer)o).positionCount).Select(((LineRenderer)o).GetPosition).ToArray();
        // The buffer holds samples × channels floats, so a 4-sample stereo clip gets 8 slots; it
        // is filled only when "data" is asked for.
        float[] samples = o is AudioClip clip ? new float[clip.samples * clip.channels] : null;
        // Data is read-only too: texture bytes come from GetRawTextureData, and clip samples come
        // back only when GetData returns true, otherwise null.
        if (name == "data")
            return o is Texture2D tex ? tex.GetRawTextureData() : ((AudioClip)o).GetData(samples, 0) ? samples : null;
        // A property with the name wins; the field is used only when no property matches.
        var p = o.GetType().GetProperty(name);
        var f = o.GetType().GetField(name);
        // Place 0 means read, which is why Vary numbers places from 1.
        if (i == 0)
            return p != null ? p.GetValue(o) : f.GetValue(o);
        Type t = p?.PropertyType ?? f.FieldType;
        Material Mat(int n) => new Material { name = "m" + n, color = new Color(n / 40f, 0.5f, 0, 1), mainTextureScale = new Vector2(n, 2) };
        GameObject Go() => new GameObject("g") { transform = { localPosition = new Vector3(i, 1, 0) } };
        // The value depends on the member's type and its place i. For LineRenderer, startWidth at
        // place 1 gets 1.25, endWidth at place 2 gets 2.25 and positionCount at place 7 gets 17,
        // so reading one member in another's slot compares mismatched numbers. Bools flip the
        // current value and enums take the last declared value, so these differ from the default
        // but not by place. Any type not listed here gets the one-key green Gradient.
        object v = t == typeof(float) ? i + 0.25f : t == typeof(int) ? i + 10 : t == typeof(string) ? "s" + i
            : t == typeof(bool) ? !(bool)Member(o, name) : t.IsEnum ? Enum.GetValues(t).Cast<object>().Last()
            : t == typeof(Color) ? new Color(i / 40f, 0.5f, 0.25f, 1) : t == typeof(Vector4) ? new Vector4(i, 2, 3, 4)
            : t == typeof(Material) ? Mat(i) : t.IsArray ? new[] { Mat(i), Mat(-i) } : t == typeof(Transform) ? Go().transform
            : t == typeof(GameObject) ? Go() : new Gradient { colorKeys = new[] { new GradientColorKey(Color.green, 0.25f) }, alphaKeys = new GradientAlphaKey[0] };
        if (p != null)
            p.SetValue(o, v);
        else
            f.SetValue(o, v);
        return v;
    }

    static void Vary(object o)
    {
        // The lookup uses the short type name, so a type missing from Es2Fields throws
        // KeyNotFoundException.
        string[] names = Es2Fields[o.GetType().Name].Split(' ');
        for (int i = 1; i <= names.Length; i++)
            Member(o, names[i - 1], i);
    }

    /// <summary>
    /// Commands run one after another on the same world, each finishing before the next starts.
    /// </summary>
    static void Do(World w, params string[] commands)
    {
        foreach (string command in commands)
            w.Do(command);
    }

    [Fact]
    public void ASecondBootContinuesTheFirst()
    {
        World first = new World();
        // The first boot buys the shop upgrade, moves one weapon right in the arsenal and buys it,
        // then starts the story stage past its guide.
        Do(first, M + "shopBG/desc/buy", M + "btnWeapon", "wait 1.5", Wp + "rightArrow", Wp + "descBG/btnBuy", Wp + "btnClose", "wait 1.5",
            M + "btnContent/storyBtn", "click Canvas/StageUI/Guide/guide1");
        first.ClearStage(12.5f);
        Do(first, $"click {Clear}/btnBack", M + "btnContent/storyBtn");
        first.ClearStage(3);
        first.Do($"click {Clear}/btnBack");
        // This is captured before the second boot so that the final check compares the
        // enhancements the second boot restores with those the first one saved.
        string saves = Show(first.Save.EnhancementsList);
        Assert.Matches("String:EnergyShield, Single:12.*LauncherEnhancementConfig:.*EWeaponType:Bullet", saves);

        // Each field is in the file; the next boot reads each plain one as it lies.
        World second = new World(first.SaveDir);
        // The second world is built on the first one's save directory, so it starts from that
        // file.
        Assert.DoesNotContain(second.Log, l => l.Contains("Enhancemeny Once"));
        string file = Path.Combine(first.SaveDir, "TestPlayer020.es3");
        JObject root = JObject.Parse(File.ReadAllText(file)), data = (JObject)root["GameSaveData"];
        // Plain values must match Show of what the second boot loaded, text for text; objects and
        // arrays only need to be present in the file.
        foreach (var field in typeof(GameSaveData).GetFields())
            Assert.True(data[field.Name] is JValue v ? v.ToString() == Show(field.GetValue(second.Save)) : data[field.Name] != null, field.Name);
        string screen = second.Screen();
        // Money 1550, highest score 12 and the survival button offering stage 3 all come from the
        // first boot's purchases and clears.
        foreach (string shown in new[] { "money/text = \"1550\"", "highest/score = \"12\"", "level = \"Lv. 1\"", "survivalBtn/text = \"Continue: Stage 3\"" })
            Assert.Contains(shown, screen);
        Do(second, M + "btnWeapon", "wait 1.5");
        Assert.Matches("Demolition Bomb(.|\n)*btnBuy/selectedText = \"Equipped\"", second.Screen());
        Do(second, Wp + "btnClose", "wait 1.5", M + "btnContent/storyBtn");
        // Entering a stage rebuilds the turret's enhancements from the save, and they must render
        // the same as the list captured before reloading.
        Assert.Equal(saves, Show(Turret.GetAllEnhancementSaves()));

        // As ES3Type_GameSaveData reads: a missing key keeps the new save's default, an unknown one is skipped.
        data.AddFirst(new JProperty("Gems", new JArray(1, new JObject())));
        // With Money and SelectedWeapon removed and an unknown leading Gems key added, the reload
        // falls back to 600 and NormalBullet while HighestScore 12 is still read from the file.
        data.Remove("Money");
        data.Remove("SelectedWeapon");
        File.WriteAllText(file, root.ToString());
        var read = new World(first.SaveDir).Save;
        Assert.Equal((600, "NormalBullet", 12), (read.Money, read.SelectedWeapon, read.HighestScore));
    }

    [Fact]
    public void MusicCrossFadesAndDucksSoundsAreDamped()
    {
        var w = new World();
        AudioSource[] players = "MusicPlayer MainMenuMusicPlayer ArsenalMusicPlayer BattleMusicPlayer SoundPlayer".Split(' ')
            .Select(n => w.Find<AudioSource>("AudioManager/" + n)).ToArray();
        // Indices follow the name list: 0 is MusicPlayer and 4 is SoundPlayer; Volumes reports
        // only the first four.
        AudioSource music = players[0], sfx = players[4];
        AudioManager audio = AudioManager.Instance;
        // Music players' volumes, * if playing.
        void Volumes(string expected, params string[] commands)
        {
            Do(w, commands);
            Assert.Equal(expected, string.Join(" ", players.Take(4).Select(p => p.volume.ToString("0.##", CultureInfo.InvariantCulture) + (p.isPlaying ? "*" : ""))));
        }
        // Per clip and frame: 1, 0.5, 0.25, 0.125, then none, times 0.67; the last ManualVolumeList match wins.
        AudioSet hit = new AudioSet { Sound = AudioClip.Create("Hit", 1, 1, 44100, false) }, other = new AudioSet { Sound = music.clip };
        string Played(params AudioSet[] sets)
        {
            // Counting the earlier plays first lets each call return only the volumes played
            // during its own frame.
            int before = sfx.Played.Count;
            Array.ForEach(sets, audio.PlaySound);
            // A single frame is advanced, so every sound queued by the call is judged together as
            // one frame's plays.
            PlayerLoopHooks.Frame(Host.FrameTime);
            return string.Join(" ", sfx.Played.Skip(before).Select(p => Show(Math.Round(p.Value, 5))));
        }
        // Six hits give 0.67, then halves (0.335, 0.1675, 0.08375) and nothing for hits five and
        // six; the other clip is counted separately and plays at 0.67.
        Assert.Equal("0.67 0.335 0.1675 0.08375 0.67", Played(hit, hit, hit, hit, hit, hit, other));
        audio.ManualVolumeList.AddRange(new[] { new AudioSet { Sound = hit.Sound, Volume = 0.5f }, other, new AudioSet { Sound = hit.Sound, Volume = 0.2f } });
        // Hit matches both the 0.5 and the 0.2 entries, and the later one wins, giving 0.2 × 0.67
        // = 0.134; the empty AudioSet plays nothing.
        Assert.Equal("0.134", Played(hit, new AudioSet()));

        // Each string lists, in order, the MusicPlayer, main-menu, arsenal and battle players'
        // volumes, with * marking those playing.
        Volumes("1 1* 0* 0*", "wait 1.1");
        audio.CrossMusicToVanilla(1);
        Volumes("1* 1* 0* 0", "wait 1.1");
        audio.CrossMusicToBattle(1);
        Volumes("0 1* 0* 1*", "wait 1.1");
        audio.CrossMusicToVanilla(1);
        Volumes("1* 1* 0* 0", "wait 1.1");
        Volumes("1* 0* 1* 0", M + "btnWeapon", "wait 1.1");
        Volumes("1* 1* 0* 0", Wp + "btnClose", "wait 1.1");
        Volumes("1* 0* 0* 1", M + "btnContent/storyBtn", "click Canvas/StageUI/Guide/guide1", "wait 1.1");
        w.ClearStage(1);
        // Right after a clear the battle player is lowered to 0.16 without stopping, and it
        // returns to 1 once OK is pressed.
        Volumes("1* 0* 0* 0.16");
        Volumes("1* 0* 0* 1", $"click {Clear}/btnOK", "wait 0.6");
    }

    [Fact]
    public void Es2RoundTrip()
    {
        new World();
        var gameObject = new GameObject("Saved", typeof(RectTransform), typeof(LineRenderer), typeof(Text), typeof(CanvasRenderer));
        // The components are RectTransform, LineRenderer, Text and CanvasRenderer, each of which
        // has an entry in Es2Fields.
        Array.ForEach(gameObject.GetComponents<Component>(), Vary);
        gameObject.GetComponent<LineRenderer>().SetPositions(new[] { new Vector3(1, 2, 3), new Vector3(-7, 8.5f, 0) });
        // Four samples on two channels take exactly the eight floats set below.
        var clip = AudioClip.Create("Shot", 4, 2, 22050, false);
        clip.SetData(new[] { 0.5f, -0.25f, 1, 0, 0.125f, -1, 0.75f, 0.25f }, 0);
        var texture = new Texture2D(2, 1);
        texture.LoadRawTextureData(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
        // The bytes are loaded first because Vary only writes filter, aniso, wrap and bias values,
        // never data.
        Vary(texture);

        var stream = new MemoryStream();
        using (var writer = new ES2Writer(stream))
        {
            writer.Write(gameObject);
            writer.Write(clip);
            writer.Write(texture);
        }
        // The stream is rewound so the reader starts at the first written object.
        stream.Position = 0;
        var reader = new ES2Reader(stream);
        object[] written = gameObject.GetComponents<Component>().Concat(new object[] { clip, texture }).ToArray();
        // Reads follow the write order (GameObject, clip, texture), so read[i] lines up with
        // written[i].
        object[] read = reader.Read<GameObject>().GetComponents<Component>().Concat(new object[] { reader.Read<AudioClip>(), reader.Read<Texture2D>() }).ToArray();
        for (int i = 0; i < written.Length; i++)
            foreach (string member in Es2Fields[read[i].GetType().Name].Split(' '))
            {
                string before = Show(Member(written[i], member)), after = Show(Member(read[i], member));
                output.WriteLine($"{read[i].GetType().Name}.{member}: written {before}, read {after}");
                Assert.Equal(before, after);
            }
        // Width and height are not in the texture's member list, so they are checked here.
        Assert.Equal((2, 1), (((Texture2D)read.Last()).width, ((Texture2D)read.Last()).height));
    }

    [Fact]
    public void MallGridQueriesCatHandAndHelpers()
    {
        var w = new World();
        var config = MainScene.Instance.EnhancementSetting;
        GameObject mall = new GameObject("Mall"), item = new GameObject("item", typeof(RectTransform), typeof(Image), typeof(Button));
        item.transform.SetParent(mall.transform, false);
        new GameObject("icon", typeof(Image)).transform.SetParent(item.transform, false);
        new GameObject("text", typeof(TextMeshProUGUI)).transform.SetParent(item.transform, false);
        // The prototype carries the icon and text children that the item renderer is expected to
        // fill.
        DataGrid.Get(mall.transform).SetPrototype<ItemUpgradeRenderer>(item.transform);
        var canBuy = config.GetCanBuyEnhancement();
        DataGrid.Get(mall.transform).SetData(canBuy);
        // Only active children count, so the list holds the items the grid produced from canBuy.
        var items = mall.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
        Assert.Equal(canBuy.Select(e => e.GetName()), items.Select(t => t.Find("text").GetComponent<TextMeshProUGUI>().text));
        Enhancement selected = null;
        Singleton<GameEvent>.Instance.GameEvent_Mall_SelectUpgrade.AddListener(e => selected = e);
        // The rename makes the third item reachable by a click path.
        items[2].name = "third";
        w.Do("click Mall/third");
        Assert.Same(canBuy[2], selected);

        // Each list becomes its class names without "Enhancement", and lists are separated by " |
        // "; an empty list leaves a trailing separator.
        string Types(params IEnumerable<Enhancement>[] lists) => string.Join(" | ", lists.Select(l => string.Join(" ", l.Select(e => e.GetType().Name.Replace("Enhancement", "")))));
        Assert.Equal("Shield Launcher Wave DamageUpgrade ClipSizeUpgrade ShieldUpgrade | DamageUpgrade ClipSizeUpgrade ShieldUpgrade | ",
            Types(canBuy, config.GetInfiniteEnhancement(), config.GetMaxLevelEnhancement()));
        config.AddEnhancementLevel(EEnhancementType.Shield, 2);
        // After two Shield levels, Shield moves from the buyable list to the maxed one; the forty
        // random draws yield only Launcher and Wave, sorted with Wave last.
        Assert.Equal("Launcher Wave DamageUpgrade ClipSizeUpgrade ShieldUpgrade | Shield | Launcher Wave",
            Types(config.GetCanBuyEnhancement(), config.GetMaxLevelEnhancement(), Enumerable.Range(0, 40).Select(_ => config.GetRandomEnhancement()).DistinctBy(e => e.GetType()).OrderBy(e => e is WaveEnhancement)));
        config.AddEnhancementLevel(EEnhancementType.Launcher, 4);
        config.AddEnhancementLevel(EEnhancementType.Wave, 2);
        // Once Launcher and Wave are raised as well, no random enhancement is left to offer.
        Assert.Null(config.GetRandomEnhancement());

        UGUISelectHandler select = UGUISelectHandler.Get(item.transform);
        string events = "";
        select.EventOnSelect.AddListener((go, data) => events += "select " + go.name);
        select.EventOnDeselect.AddListener((go, data) => events += " deselect");
        select.OnSelect(null);
        select.OnDeselect(null);
        // The first TrySetActive returns true and the repeat returns false, and Get hands back the
        // same handler instead of adding a second one.
        Assert.Equal(("select item deselect", true, false, select), (events, item.TrySetActive(true), item.TrySetActive(true), UGUISelectHandler.Get(item.transform)));

        // The hand's animation events, sent as the Animator would; the wave comes back unscaled.
        CatHand hand = w.Find<CatHand>("Canvas/StageUI/Mode/zhuazi");
        hand.OnHandReach();
        HandWave wave = hand.HandWaveContent.GetComponentInChildren<HandWave>();
        wave.transform.localScale = new Vector3(2, 2, 2);
        // The scale was set to 2 first, so the next reach has to reset it to one.
        wave.OnWaveVanish();
        Assert.False(wave.gameObject.activeSelf);
        hand.OnHandReach();
        Assert.True(wave.gameObject.activeInHierarchy && wave.transform.localScale == Vector3.one);

        Assert.Equal("True False False", string.Join(" ", new[] { new Vector3(3, 2, 0), new Vector3(100, 0, 0), new Vector3(0, 0, -20) }.Select(Camera.main.InFrustum)));

        // A switched launcher keeps the old one's damage factor, ammo costs and clip, and fires.
        w.Do(M + "btnContent/storyBtn");
        Launcher old = Turret.CurrentLauncher;
        old.DamageFactor = 1.25f;
        Turret.SwitchLauncher("SplashLauncher");
        w.Do("wait 0.02");
        Launcher now = Turret.CurrentLauncher;
        // Unity's overloaded != makes the replaced, destroyed launcher compare equal to null, yet
        // its ammo list and clip are still readable and are the same objects the new launcher
        // holds.
        Assert.Equal((false, 1.25f, old.BulletAmmoConsumeList, old.GetClip), (old != null, now.DamageFactor, now.BulletAmmoConsumeList, now.GetClip));
        w.Do("tap");
        Assert.NotEmpty(Layers.BulletLayer.GetComponentsInChildren<Bullet>());

        // A turret switched to a plain Launcher still spawns whole next stage: the saved shield comes back.
        Turret.SwitchLauncher("Launcher");
        w.ClearStage(1);
        Do(w, $"click {Clear}/btnBack", M + "btnContent/storyBtn");
        Assert.IsNotType<SplashLauncher>(Turret.CurrentLauncher);
        Assert.Contains("ShieldLayer EnergyShield", w.Screen());
    }

    [Fact]
    public void TrailsEffectsBeamsAndMovers()
    {
        var w = new World();
        Transform background = w.Find<Transform>("Background"), moved = new GameObject("moved", typeof(TestScript)).transform;
        Transform upright = new GameObject("upright", typeof(RotateIdentity)).transform;
        upright.SetParent(background, false);
        background.rotation = Quaternion.Euler(0, 0, 45);
        background.position = new Vector3(4, 9.95f, 0);
        w.Do("wait 12.2");
        // After 12.2 s the background has moved to x 0 and below y 0, the child stays upright
        // despite the parent's 45° turn, and the mover rests at (-5, 0, 0).
        Assert.True(background.position.x == 0 && background.position.y < 0 && upright.rotation == Quaternion.identity && moved.position == new Vector3(-5, 0, 0));

        Transform bullets = Layers.BulletLayer, effects = Layers.EffectLayer;
        // Returns the component from the first active child with that name, or the default when
        // none is active.
        T Active<T>(Transform layer, string name) =>
            layer.Cast<Transform>().Where(t => t.name == name && t.gameObject.activeSelf).Select(t => t.GetComponentInChildren<T>()).FirstOrDefault();
        Do(w, M + "btnWeapon", "wait 1.5", Wp + "shootMask");
        TrailRenderer trail = Active<TrailRenderer>(bullets, "NormalBullet");
        Assert.NotNull(Active<DelayDestroy>(effects, "ShootEffect"));
        w.Do("wait 1.5");
        Assert.True(!trail.gameObject.activeSelf && Active<DelayDestroy>(effects, "ShootEffect") == null);
        w.Do(Wp + "shootMask");
        // The same trail object is active again for the next shot and holds one point, so the old
        // path did not carry over.
        Assert.True(trail == Active<TrailRenderer>(bullets, "NormalBullet") && trail.positionCount == 1); // only the new point

        // An arrow shows the next weapon and fires it once.
        w.Do(Wp + "rightArrow");
        Transform rocket = Active<Transform>(bullets, "BombRocket");
        Transform smoke = Active<Transform>(effects, "SmokeTrail");
        w.Do("wait 0.3");
        // Smoke tracks the rocket's position and heading while it flies, and it outlives the
        // rocket by a few seconds.
        Assert.True(smoke.position == rocket.position && smoke.up == rocket.up);
        w.Do("wait 2");
        Assert.True(!rocket.gameObject.activeSelf && smoke.gameObject.activeSelf);
        w.Do("wait 5");
        Assert.False(smoke.gameObject.activeSelf);

        // Three more arrows from the rocket reach the fifth weapon, the blue laser.
        Do(w, Wp + "rightArrow", Wp + "rightArrow", Wp + "rightArrow");
        LineRenderer line = Active<LaserBeam>(bullets, "LaserBlue").GetComponent<LineRenderer>();
        float offset = line.material.mainTextureOffset.x;
        w.Do("wait 0.1");
        // Each beam scrolls and tiles its own copy of the material.
        Assert.Equal(offset - 6 * 8 * Host.FrameTime, line.material.mainTextureOffset.x, 3);
        // Tiling follows the beam's length, one repeat per 3 units, checked to 3 decimals.
        Assert.Equal(Vector3.Distance(line.GetPosition(0), line.GetPosition(1)) / 3, line.material.mainTextureScale.x, 3);
    }
}
