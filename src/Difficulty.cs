/*
 * Singleton holding the chosen difficulty level, the survival mode flag and the stage count.
 */
using UnityEngine;

public class Difficulty: Singleton<Difficulty>
{
    // 難易度(普通: 0, 困難: 1, 噩夢: 2...)
    public int GameDifficulty; 
    public bool IsSurvivalMode;
    public int GameStages;
}
