using CodeStage.AntiCheat.Storage;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps an Easy Save file named after PlayerName. Load must run before any other call, since
/// m_saveFile is null until then.
/// </summary>
public class PlayerSave : Singleton<PlayerSave>
{
    private ES3File m_saveFile;

    public string PlayerNameKey = "PlayerName";
    public string GameSaveDataKey = "GameSaveData";

    public string PlayerName = "TestPlayer020";

    public void Save()
    {
        // Sync writes the cached ES3File to storage. Each Save call in the file stays in memory
        // until this runs.
        m_saveFile.Sync();
    }

    public void Load()
    {
        m_saveFile = new ES3File(PlayerName + ".es3");
        m_saveFile.Save<string>(PlayerNameKey, PlayerName);
    }

    public void SetGameData(GameSaveData data)
    {
        m_saveFile.Save<GameSaveData>(GameSaveDataKey, data);
        Save();
    }

    public GameSaveData GetGameSaveData()
    {
        // Each call returns a freshly loaded object. Changes to it persist only when passed back
        // through SetGameData.
        return m_saveFile.Load<GameSaveData>(GameSaveDataKey, new GameSaveData());
    }
}

public class GameSaveData
{
    public int Difficulty;
    public int HighestScore;
    public int Money;
    public int GameStages;
    public int MainMenuCount;
    public int AllDieCount;
    public int OpenArsenalCount;
    public int EnhanceLevel;
    public int AllMoney;
    public bool IsFirstEnterGame;
    public List<EnhancementSave> EnhancementsList;
    public Dictionary<int, int> EnhancementLevelDict;
    public List<string> PossessWeaponEnhancementList;
    public string SelectedWeapon;

    public int RespawnLimit;

    /// <summary>
    /// Defaults for a new save.
    /// </summary>
    public GameSaveData()
    {
        Money = 600;
        AllMoney = 10000;
        IsFirstEnterGame = true;
        EnhancementsList = new List<EnhancementSave>();
        EnhancementLevelDict = new Dictionary<int, int>();
        PossessWeaponEnhancementList = new List<string>() { "NormalBullet" };
        SelectedWeapon = "NormalBullet";
        RespawnLimit = 9999;
        // Levels for enhancement indices 0 to 8, except index 3.
        if (EnhancementLevelDict.Count == 0)
        {
            for (int i = 0; i < 9; i++)
            {
                if (i != 3)
                {
                    EnhancementLevelDict.Add(i, 0);
                }
            }
        }
    }
}

public class EnhancementSave
{
    public string EnhancementType;
    public object[] SavedParams;
}
