/*
 * Collects a fixed set of player statistics into a string dictionary and sends it to Umeng
 * analytics. Public methods also call GA methods with the stage number or weapon name and mirror
 * each call to an orange log line. Awake records the static instance, fills every key with "N/A",
 * subscribes to the button and send events, hooks application quit, then starts Umeng. Each send
 * resets the dictionary, refills it from the player, PlayerSave and Difficulty, then uploads.
 * Subclasses override Awake, InitEvent and Upload to send elsewhere.
 */
using UnityEngine;
using Umeng;
using System.Collections.Generic;
using UnityEngine.Events;

public class UMengSDK : MonoBehaviour
{
    static UMengSDK s_instance;
    public static UMengSDK Instance { get { return s_instance; } }

    protected static string UMeng_Event_ClickStoryModeBtn = "UMeng_Event_ClickStoryModeBtn";
    protected static string UMeng_Event_ClickSurvivalModeBtn = "UMeng_Event_ClickSurvivalModeBtn";
    protected static string UMeng_Event_StoryData = "UMeng_Event_StoryData";
    protected static string UMeng_Event_SurvivalData = "UMeng_Event_SurvivalData";


    protected static string UMeng_Event_DictKey_IsPlayerDie = "UMeng_Event_DictKey_IsPlayerDie";
    protected static string UMeng_Event_DictKey_StageIndex = "UMeng_Event_DictKey_StageIndex";
    protected static string UMeng_Event_DictKey_Union_Stage_Ad = "UMeng_Event_DictKey_Union_Stage_Ad";
    protected static string UMeng_Event_DictKey_Die_Count = "UMeng_Event_DictKey_Die_Count";
    protected static string UMeng_Event_DictKey_Open_Arsenal_Count = "UMeng_Event_DictKey_Open_Arsenal_Count";
    protected static string UMeng_Event_DictKey_Weapon = "UMeng_Event_DictKey_Weapon";
    protected static string UMeng_Event_DictKey_Possession = "UMeng_Event_DictKey_Possession";

    /// <summary>
    /// Static fields are initialised before instance field initialisers run, so this array holds
    /// the seven key strings. InitEventDict adds one entry per element, and a duplicate element
    /// would make Add throw.
    /// </summary>
    protected string[] UMeng_Event_DictKeys =
        {
            UMeng_Event_DictKey_IsPlayerDie,
            UMeng_Event_DictKey_StageIndex,
            UMeng_Event_DictKey_Union_Stage_Ad,
            UMeng_Event_DictKey_Die_Count,
            UMeng_Event_DictKey_Open_Arsenal_Count,
            UMeng_Event_DictKey_Weapon,
            UMeng_Event_DictKey_Possession
        };

    protected Dictionary<string, string> m_eventDict = new Dictionary<string, string>();

    protected virtual void Awake()
    {
        s_instance = this;

        // The dictionary is filled before InitEvent subscribes SendEvent, so no listener can run
        // against an empty dictionary.
        InitEventDict();
        InitEvent();

        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "googleplay");
    }

    protected virtual void InitEvent()
    {
        Singleton<GameEvent>.Instance.GameEvent_UIClickStoryBtn.AddListener(delegate ()
        {
            Umeng.Analytics.Event(UMeng_Event_ClickStoryModeBtn);
        });
        Singleton<GameEvent>.Instance.GameEvent_UIClickSurvivalBtn.AddListener(delegate ()
        {
            Umeng.Analytics.Event(UMeng_Event_ClickSurvivalModeBtn);
        });
        Singleton<GameEvent>.Instance.GameEvent_SDK_SendEvent.AddListener(SendEvent);

        Application.wantsToQuit += OnApplicationWantsToQuit;
    }

    protected void InitEventDict()
    {
        // Clearing first lets this run again on a filled dictionary without Add throwing on keys
        // that already exist.
        m_eventDict.Clear();
        foreach (var item in UMeng_Event_DictKeys)
        {
            m_eventDict.Add(item, "N/A");
        }
    }

    /// <summary>
    /// Registered as the GameEvent_SDK_SendEvent listener, it rebuilds the statistics from the
    /// given player and uploads them in one step.
    /// </summary>
    protected void SendEvent(Player player)
    {
        RecordStatistics(player);
        Upload();
    }

    protected bool OnApplicationWantsToQuit()
    {
        // Statistics are sent on quit only mid-stage with a player present. Returning true lets
        // the quit go ahead in every case.
        if (MainScene.Instance.EnemyCreator.IsInStage && MainScene.Instance.CurrentPlayer != null)
        {
            RecordStatistics(MainScene.Instance.CurrentPlayer);
            Upload();
        }
        return true;
    }

    protected void RecordStatistics(Player player)
    {
        InitEventDict();

        var data = Singleton<PlayerSave>.Instance.GetGameSaveData();
        // Sends "1" when the player is not alive and "0" otherwise.
        m_eventDict[UMeng_Event_DictKey_IsPlayerDie] = player.IsAlive ? "0" : "1";
        // The stage is sent one-based, so GameStages 0 is recorded as "1".
        m_eventDict[UMeng_Event_DictKey_StageIndex] = (Singleton<Difficulty>.Instance.GameStages + 1).ToString();
        m_eventDict[UMeng_Event_DictKey_Union_Stage_Ad] = player.StageUnionAd.ToString();
        m_eventDict[UMeng_Event_DictKey_Die_Count] = data.AllDieCount.ToString();
        m_eventDict[UMeng_Event_DictKey_Open_Arsenal_Count] = data.OpenArsenalCount.ToString();
        m_eventDict[UMeng_Event_DictKey_Weapon] = data.SelectedWeapon;
        m_eventDict[UMeng_Event_DictKey_Possession] = data.AllMoney.ToString();
    }

    protected virtual void Upload()
    {
        // The event name depends only on whether a current player exists: StoryData with one,
        // SurvivalData without.
        if (MainScene.Instance.CurrentPlayer != null)
        {
            Umeng.Analytics.Event(UMeng_Event_StoryData, m_eventDict);
        }
        else
        {
            Umeng.Analytics.Event(UMeng_Event_SurvivalData, m_eventDict);
        }
    }

    public void StartLevel()
    {
        // Unlike the dictionary's stage index, the level name here is GameStages without the +1
        // offset, so stage 0 is reported as "0".
        GA.StartLevel(Singleton<Difficulty>.Instance.GameStages.ToString());
        Logger.LogOrange("StartLevel: " + Singleton<Difficulty>.Instance.GameStages.ToString());
    }

    public void FinishLevel()
    {
        GA.FinishLevel(Singleton<Difficulty>.Instance.GameStages.ToString());
        Logger.LogOrange("FinishLevel: " + Singleton<Difficulty>.Instance.GameStages.ToString());
    }

    public void FailLevel()
    {
        GA.FailLevel(Singleton<Difficulty>.Instance.GameStages.ToString());
        Logger.LogOrange("FailLevel: " + Singleton<Difficulty>.Instance.GameStages.ToString());
    }

    public void EquipWeapon(string weaponName)
    {
        // Passes the weapon name with the fixed arguments 1 and 0, then logs it.
        GA.Use(weaponName, 1, 0);
        Logger.LogOrange("EquipWeapon: " + weaponName);
    }

    public void SetUserLevel(int level)
    {
        GA.SetUserLevel(level);
        Logger.LogOrange("SetUserLevel: " + level);
    }

}
