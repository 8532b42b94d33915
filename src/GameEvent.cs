/*
 * A singleton that acts as a game-wide message hub of UnityEvent fields. Each event is created
 * once along with the instance. Senders call Invoke and listeners attach with AddListener. The
 * GameEventArg0 to GameEventArg4 classes are empty subclasses of UnityEvent with zero to four
 * arguments, so each field can be built with new.
 */
using UnityEngine.Events;

public class GameEvent:Singleton<GameEvent>
{
    /// <summary>
    /// Carries the Player. This is separate from GameEvent_PlayerWillDie, which also carries the
    /// Player.
    /// </summary>
    public GameEventArg1<Player> GameEvent_PlayerDidDie = new GameEventArg1<Player>();

    /// <summary>
    /// Carries the Player and a float value.
    /// </summary>
    public GameEventArg2<Player, float> GameEvent_PlayerEXPChanged = new GameEventArg2<Player, float>();

    public GameEventArg2<Player, int> GameEvent_PlayerKillStackChanged = new GameEventArg2<Player, int>();

    /// <summary>
    /// Carries the Player, a LevelUpSetting and an int.
    /// </summary>
    public GameEventArg3<Player, LevelUpSetting, int> GameEvent_PlayerLevelUP = new GameEventArg3<Player, LevelUpSetting, int>();

    /// <summary>
    /// Carries the Player and three ints.
    /// </summary>
    public GameEventArg4<Player, int,int, int> GameEvent_PlayerClipChanged = new GameEventArg4<Player, int, int, int>();

    public GameEventArg0 GameEvent_PlayerShoot = new GameEventArg0();

    public GameEventArg1<Player> GameEvent_PlayerWillDie = new GameEventArg1<Player>();


    /// <summary>
    /// Carries the Enemy the event concerns.
    /// </summary>
    public GameEventArg1<Enemy> GameEvent_EnemyDie = new GameEventArg1<Enemy>();
    

    /// <summary>
    /// Carries two float values.
    /// </summary>
    public GameEventArg2<float,float> GameEvent_StageTimerUpdate = new GameEventArg2<float,float>();

    /// <summary>
    /// Carries the EnemyWave concerned.
    /// </summary>
    public GameEventArg1<EnemyWave> GameEvent_StageWaveComing = new GameEventArg1<EnemyWave>();

    public GameEventArg0 GameEvent_StageInit = new GameEventArg0();

    /// <summary>
    /// Carries one int.
    /// </summary>
    public GameEventArg1<int> GameEvent_StageStart = new GameEventArg1<int>();

    public GameEventArg0 GameEvent_StageClear = new GameEventArg0();

    public GameEventArg0 GameEvent_AllStagesClear = new GameEventArg0();

    public GameEventArg0 GameEvent_UIMainMenuClickNewGame = new GameEventArg0();

    public GameEventArg0 GameEvent_UIModeClickBack = new GameEventArg0();

    public GameEventArg0 GameEvent_UIClickStoryBtn = new GameEventArg0();

    public GameEventArg0 GameEvent_UIClickSurvivalBtn = new GameEventArg0();

    public GameEventArg0 GameEvent_UIOnPlayerEndCharge = new GameEventArg0();

    /// <summary>
    /// Carries one int.
    /// </summary>
    public GameEventArg1<int> GameEvent_Guide_Start = new GameEventArg1<int>();

    public GameEventArg0 GameEvent_Guide_Upgrade_Over = new GameEventArg0();

    public GameEventArg0 GameEvent_Guide_Over = new GameEventArg0();

    /// <summary>
    /// Carries one int.
    /// </summary>
    public GameEventArg1<int> GameEvent_Depot_MoneyUpdate = new GameEventArg1<int>();

    public GameEventArg0 GameEvent_Mall_Update = new GameEventArg0();

    public GameEventArg0 GameEvent_Mall_Open = new GameEventArg0();

    public GameEventArg0 GameEvent_Mall_Close = new GameEventArg0();

    /// <summary>
    /// Carries the Enhancement concerned.
    /// </summary>
    public GameEventArg1<Enhancement> GameEvent_Mall_SelectUpgrade = new GameEventArg1<Enhancement>();

    public GameEventArg0 GameEvent_Weapon_Open = new GameEventArg0();

    public GameEventArg0 GameEvent_Weapon_Close = new GameEventArg0();

    public GameEventArg0 GameEvent_Recover = new GameEventArg0();

    public GameEventArg1<int> GameEvent_MoneyTimes = new GameEventArg1<int>();

    public GameEventArg0 GameEvent_AdComplete = new GameEventArg0();

    public GameEventArg0 GameEvent_AdCancel = new GameEventArg0();

    public GameEventArg0 GameEvent_InterADClose = new GameEventArg0();

    /// <summary>
    /// Carries the Player.
    /// </summary>
    public GameEventArg1<Player> GameEvent_SDK_SendEvent = new GameEventArg1<Player>();
}

/// <summary>
/// No-argument event.
/// </summary>
public class GameEventArg0:UnityEvent
{

}
/// <summary>
/// One-argument event, typed by T0.
/// </summary>
public class GameEventArg1<T0> : UnityEvent<T0>
{

}

/// <summary>
/// Two-argument event.
/// </summary>
public class GameEventArg2<T0, T1> : UnityEvent<T0, T1>
{

}

/// <summary>
/// Three-argument event.
/// </summary>
public class GameEventArg3<T0, T1,T2> : UnityEvent<T0, T1,T2>
{

}

/// <summary>
/// Four-argument event.
/// </summary>
public class GameEventArg4<T0, T1, T2,T3> : UnityEvent<T0, T1, T2,T3>
{

}
