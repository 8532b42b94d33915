using System.Collections.Generic;

/// <summary>
/// Stored only through ES3Type_GameSaveData, so a new field here must also be written and read
/// there.
/// </summary>
[ES3Serializable]
public class GameSaveData
{
    public int Difficulty;
    // 最高分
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
}
