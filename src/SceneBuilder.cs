using System;
using System.Collections.Generic;
using DarkTonic.PoolBoss;
using UnityEngine;

/// <summary>
/// The game's start. Builds in code what the Unity scene and its prefabs held, with blank art and
/// sound: the scene objects with their inspector values, the settings and the pooled prefabs.
/// MainScene is activated first, since its Awake loads the save and sets Instance, then the rest.
/// </summary>
public static partial class SceneBuilder
{
    public static MainScene Build()
    {
        BuildPlayerAndWeapons();
        BuildEnemies();

        GameObject layers = Make("Layers", null);
        LayerSetting layerSetting = new LayerSetting
        {
            PlayerLayer = Make("PlayerLayer", layers.transform).transform,
            BulletLayer = Make("BulletLayer", layers.transform).transform,
            EnemyLayer = Make("EnemyLayer", layers.transform).transform,
            EffectLayer = Make("EffectLayer", layers.transform).transform,
            ShieldLayer = Make("ShieldLayer", layers.transform).transform,
        };
        GameObject worldCanvas = MakeUI("WorldCanvas", null, typeof(Canvas));
        worldCanvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        layerSetting.WorldCanvas = worldCanvas.transform as RectTransform;

        GameObject cameras = Make("CameraContainer", null);
        GameObject mainCamera = Make("MainCamera", cameras.transform, typeof(Camera), typeof(EZCameraShake.CameraShaker));
        mainCamera.tag = "MainCamera";
        mainCamera.transform.localPosition = new Vector3(0, 0, -10);
        GameObject uiCamera = Make("UICamera", null, typeof(Camera));
        GameObject paopaoCamera = Make("PaopaoCamera", null, typeof(Camera));
        GameObject backgroundCamera = Make("BackgroundCamera", null, typeof(Camera));

        GameObject background = Make("Background", null, typeof(ScrollBackground));
        ScrollBackground scroll = background.GetComponent<ScrollBackground>();
        scroll.MinY = -10;
        scroll.MaxY = 10;
        scroll.ScrollSpeed = 0.5f;

        // The boundaries ring the play area (x within 17.8, y within 10), well inside the lasers'
        // 100-unit ray: Boundary takes any pooled object, BulletBoundary bullets, LineBoundary the
        // straight movers.
        GameObject boundaries = Make("Boundaries", null);
        MakeRing("Boundary", boundaries.transform, typeof(Boundary), 26, 18);
        MakeRing("BulletBoundary", boundaries.transform, typeof(BulletBoundary), 20, 12);
        MakeRing("LineBoundary", boundaries.transform, typeof(LineBoundary), 23, 15);

        GameObject audio = Make("AudioManager", null, typeof(AudioManager));
        foreach (string player in new[] { "MusicPlayer", "MainMenuMusicPlayer", "ArsenalMusicPlayer", "BattleMusicPlayer", "SoundPlayer" })
        {
            AudioSource source = Make(player, audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
            source.clip = Clip(player);
            source.loop = player != "SoundPlayer";
            source.playOnAwake = player != "SoundPlayer" && player != "MusicPlayer";
        }
        audio.GetComponent<AudioManager>().ManualVolumeList = new List<AudioSet>();

        List<GameObject> sdks = new List<GameObject>();
        foreach (Type sdk in new[] { typeof(HippoSDK), typeof(HippoSDKInter), typeof(UMengSDK), typeof(FirebaseSDK), typeof(FacebookSDK), typeof(FacebookRewardAdSDK) })
        {
            sdks.Add(Make(sdk.Name, null, sdk));
        }

        GameObject canvas = BuildCanvas();

        GameObject main = Make("MainScene", null, typeof(StageProgress), typeof(EnemyCreator));
        MainScene mainScene = main.AddComponent<MainScene>();
        mainScene.MainCanvas = canvas.GetComponent<Canvas>();
        mainScene.UICamera = uiCamera.GetComponent<Camera>();
        mainScene.PaopaoCamera = paopaoCamera.GetComponent<Camera>();
        mainScene.CameraContainer = cameras.transform;
        mainScene.BackgroundCamera = backgroundCamera.GetComponent<Camera>();
        mainScene.EnemyCreator = BuildEnemyCreator(main);
        mainScene.StageClearSound = Sound("StageClear");
        mainScene.LayerSetting = layerSetting;
        mainScene.PlayerSetting = new PlayerSetting { PlayerPrefabName = "Player" };
        mainScene.UISetting = new UISetting
        {
            StageUI = canvas.GetComponentInChildren<StageUI>(true),
            MainMenuUI = canvas.GetComponentInChildren<MainMenuUI>(true),
        };
        mainScene.EnhancementSetting = BuildEnhancementSetting();
        mainScene.BuyUpgradeAudioSetting = new BuyUpgradeAudioSetting
        {
            BuyUpgradeSound = new List<AudioSet> { Sound("BuyUpgrade1"), Sound("BuyUpgrade2"), Sound("BuyUpgrade3") },
            UseWeaponSound = Sound("UseWeapon"),
            StartGameSound = Sound("StartGame"),
            UpgradeTabSound = Sound("UpgradeTab"),
            WeaponUIIn = Sound("WeaponUIIn"),
            WeaponUIOut = Sound("WeaponUIOut"),
            ClearAppear = Sound("ClearAppear"),
            MoneyAdding = Sound("MoneyAdding"),
            MoneySparkle = Sound("MoneySparkle"),
            BtnAppear = Sound("BtnAppear"),
        };
        BuildStages(main.GetComponent<StageProgress>());

        main.SetActive(true);
        foreach (GameObject root in new[] { layers, worldCanvas, cameras, uiCamera, paopaoCamera, backgroundCamera, background, boundaries, audio })
        {
            root.SetActive(true);
        }
        sdks.ForEach(sdk => sdk.SetActive(true));
        canvas.SetActive(true);
        return mainScene;
    }

    /// <summary>
    /// Four trigger walls on the Boundary layer round the box of half-width x and half-height y.
    /// </summary>
    static void MakeRing(string name, Transform parent, Type component, float x, float y)
    {
        GameObject ring = Make(name, parent);
        Vector2[] centres = { new Vector2(x, 0), new Vector2(-x, 0), new Vector2(0, y), new Vector2(0, -y) };
        Vector2[] sizes = { new Vector2(2, 2 * y + 2), new Vector2(2, 2 * y + 2), new Vector2(2 * x + 2, 2), new Vector2(2 * x + 2, 2) };
        for (int i = 0; i < 4; i++)
        {
            GameObject wall = Make(name + i, ring.transform, typeof(BoxCollider2D), component);
            wall.layer = CommonValue.Layer_Boundary;
            wall.transform.localPosition = centres[i];
            BoxCollider2D box = wall.GetComponent<BoxCollider2D>();
            box.size = sizes[i];
            box.isTrigger = true;
        }
    }

    /// <summary>
    /// A new object under parent with the components added in order. A root is made inactive, so
    /// no Awake runs before its fields are set and it is activated.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// As Make, with a RectTransform.
    /// </summary>
    static GameObject MakeUI(string name, Transform parent, params Type[] components)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<RectTransform>();
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// An inactive object registered with the pool under name; Factory.Instantiate spawns its clones.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Make(name, null, components);
        PoolBoss.AddItem(name, go.transform);
        return go;
    }

    /// <summary>
    /// A blank effect: a particle system that returns itself to the pool after delay seconds.
    /// </summary>
    static GameObject Effect(string name, float delay = 1)
    {
        GameObject go = Prefab(name, typeof(ParticleSystem), typeof(DelayDestroy));
        go.GetComponent<DelayDestroy>().Delay = delay;
        return go;
    }

    static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 1, 1, 44100, false);
    }

    static AudioSet Sound(string name)
    {
        return new AudioSet { Sound = Clip(name) };
    }

    static Sprite Art(string name)
    {
        return Sprite.Create(name);
    }
}
