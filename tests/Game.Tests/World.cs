using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game's start the way the host does, in a fresh stand-in world with fresh singletons
/// and its own save folder, and drives it with the host's commands.
/// </summary>
public sealed class World
{
    public readonly string SaveDir;
    public readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

    public World(string saveDir = null)
    {
        SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
        ResetSingletons();
        PlayerLoopHooks.NewWorld();
        Application.persistentDataPath = SaveDir;
        Application.logMessageReceived += (text, stack, type) => Log.Add(text);
        SceneBuilder.Build();
        PlayerLoopHooks.Frame(Host.FrameTime);
    }

    /// <summary>Clears the static instance of every Singleton&lt;T&gt; the game has.</summary>
    static void ResetSingletons()
    {
        foreach (Type t in typeof(MainScene).Assembly.GetTypes())
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                    b.GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public void Do(string command) => Host.Run(command.Split(' ', StringSplitOptions.RemoveEmptyEntries));

    public string Screen() => Host.Describe();

    public GameSaveData Save => Singleton<PlayerSave>.Instance.GetGameSaveData();

    public T Find<T>(string path) where T : Component => Get<T>(path);

    static T Get<T>(string path) where T : Component
    {
        string[] parts = path.TrimEnd('/').Split(new[] { '/' }, 2);
        GameObject root = UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.parent == null && t.name == parts[0]).gameObject;
        return (parts.Length == 1 ? root.transform : root.transform.Find(parts[1])).GetComponent<T>();
    }

    /// <summary>Boots once for a fresh save, edits the save, then boots again from it.</summary>
    public static World Boot(Action<GameSaveData> edit)
    {
        World first = new World();
        first.Edit(edit);
        return new World(first.SaveDir);
    }

    public void Edit(Action<GameSaveData> change)
    {
        GameSaveData data = Save;
        change(data);
        Singleton<PlayerSave>.Instance.SetGameData(data);
    }

    /// <summary>
    /// The clear EnemyCreator raises when time is up and no enemy is left; returns once the
    /// summary's buttons show.
    /// </summary>
    public void ClearStage(float exp)
    {
        Turret.GetEXPContainer.AddEXP(exp, false);
        Singleton<GameEvent>.Instance.GameEvent_StageClear.Invoke();
        for (int i = 0; i < 40 && !Shown("Canvas/StageUI/Clear/btnContent"); i++)
            Do("wait 0.25");
    }

    public static string Text(string path) => Get<TextMeshProUGUI>(path).text;

    public static bool Shown(string path) => Get<Transform>(path).gameObject.activeInHierarchy;

    public static Player Turret => MainScene.Instance.CurrentPlayer;

    public static LayerSetting Layers => MainScene.Instance.LayerSetting;

    public static EnemyCreator Creator => MainScene.Instance.EnemyCreator;
}
