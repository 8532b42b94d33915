/*
 * Keeps save data in an ES3File named after PlayerName. Load must run before the other methods.
 * SetGameData writes the whole GameSaveData under one key and syncs it to storage at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSave : Singleton<PlayerSave>
{
    private ES3File m_saveFile;

    public string PlayerNameKey = "PlayerName";
    public string GameSaveDataKey = "GameSaveData";

    public string PlayerName = "TestPlayer020";

    public void Save()
    {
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
        // Returns a new default GameSaveData when nothing is stored under the key.
        return m_saveFile.Load<GameSaveData>(GameSaveDataKey, new GameSaveData());
    }
}

public class EnhancementSave
{
    public string EnhancementType;
    public object[] SavedParams;
}
