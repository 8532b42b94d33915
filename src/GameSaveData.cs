/*
 * Holds the data the ES3 serializer saves and loads. Its constructor sets the starting values a
 * new save uses: 600 money, 10000 total money, NormalBullet owned and selected, a respawn limit of
 * 9999 and IsFirstEnterGame set to true.
 */
using System.Collections.Generic;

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
        if (EnhancementLevelDict.Count == 0)
        {
            // Adds keys 0 to 8 except 3, giving eight enhancement entries, each at level 0.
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
