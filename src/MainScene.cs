/*
 * Runs the game loop as a scene singleton. Awake loads the save, sets 2D collision rules and
 * subscribes to global game events; Start applies first-launch rewards, then InitGame resets to
 * the Ready state. StartGame creates or reuses the player and starts enemy spawning for the
 * current stage, moving to Running, where input in Update fires the player. Stage-clear and
 * player-death events write score, money, stage count and death count back to PlayerSave and move
 * the state to Survived or Over. A press in Over resets the run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;

public class MainScene : MonoBehaviour
{
    public enum EGameState
    {
        Ready,
        Running,
        Over,
        Survived
    }

    /// <summary>
    /// Set in Awake and not cleared in this class, so Instance returns the most recently awakened
    /// MainScene.
    /// </summary>
    private static MainScene s_instance;

    public Canvas MainCanvas;
    public Camera UICamera;
    public Camera PaopaoCamera;
    public Transform CameraContainer;
    public Camera BackgroundCamera;

    public EnemyCreator EnemyCreator;

    public AudioSet StageClearSound;

    public LayerSetting LayerSetting;
    public PlayerSetting PlayerSetting;
    public UISetting UISetting;
    public EnhancementSettingConfig EnhancementSetting;
    public BuyUpgradeAudioSetting BuyUpgradeAudioSetting;

    public float BackgroundCameraRotateIncrementY = 90;
    public Vector3 BackgroundCameraFirstStageRotate = new Vector3(0f, 210, 0);

    private Player m_currentPlayer;
    private EGameState m_gameState;
    private StageProgress m_stageProgress;

    /// <summary>
    /// Index into StageProgress.StageSettingList; InitGame resets it to 0, and outside code can
    /// change it through StageIndex.
    /// </summary>
    private int m_stageIndex;

    /// <summary>
    /// Compared with Screen.orientation each frame; the camera layout is redone only when the two
    /// differ.
    /// </summary>
    private ScreenOrientation m_lastScreenOrientation;

    private float m_modeStartTime;

    /// <summary>
    /// While true, Update ignores press and release input, but orientation handling still runs.
    /// </summary>
    private bool m_isForbidInput;

    private GUIStyle m_guiStyle;

    public static MainScene Instance
    {
        get { return s_instance; }
    }

    public Player CurrentPlayer
    {
        get { return m_currentPlayer; }
        set { m_currentPlayer = value; }
    }

    public EZCameraShake.CameraShaker ShakeCamera
    {
        get { return EZCameraShake.CameraShaker.Instance; }
    }

    public int StageIndex
    {
        get { return m_stageIndex; }
        set { m_stageIndex = value; }
    }

    public StageSetting CurrentStageSetting
    {
        get
        {
            // Returns null instead of throwing when the index is out of range, e.g. index 3 with
            // three settings.
            if (m_stageIndex >= 0 && m_stageIndex < m_stageProgress.StageSettingList.Count)
            {
                return m_stageProgress.StageSettingList[m_stageIndex];
            }
            else
            {
                return null;
            }
        }
    }

    public bool IsLastStage
    {
        // True only at the final index. With an empty list this compares against -1, so index 0
        // gives false.
        get { return m_stageIndex == m_stageProgress.StageSettingList.Count - 1; }
    }

    public bool IsGamePaused
    {
        // Pause is read from timeScale alone, so any code that sets timeScale to 0 also counts as
        // paused, not only PauseGame.
        get { return Mathf.Approximately(Time.timeScale, 0); }
    }

    public bool IsForbidInput
    {
        get { return m_isForbidInput; }
        set { m_isForbidInput = value; }
    }

    public float MaxStagesToTopEnemyRefreshRate
    {
        get { return m_stageProgress.MaxStagesToMaxDifficulty; }
    }

    public StageProgress StageProgress
    {
        get { return m_stageProgress; }
    }

    public bool IsInScreen(Transform tran)
    {
        // Strict bounds around the world origin: a position at (17, 9.9) is inside, but (17.8, 0)
        // is not.
        return Mathf.Abs(tran.position.x) < 17.8f && Mathf.Abs(tran.position.y) < 10;
    }

    /// <summary>
    /// Loads the save before GetGameSaveData is read below and in Start. Instance is set first so
    /// later code can reach this scene.
    /// </summary>
    void Awake()
    {
        s_instance = this;
        Singleton<PlayerSave>.Instance.Load();
        m_stageProgress = GetComponent<StageProgress>();
        // These flags apply to 2D physics globally. Bullets pass through each other and the
        // player, enemies pass through each other, and the target-scanner layer ignores every
        // layer listed here.
        Physics2D.IgnoreLayerCollision(CommonValue.Layer_Bullet, CommonValue.Layer_Bullet, true);
        Physics2D.IgnoreLayerCollision(CommonValue.Layer_Bullet, CommonValue.Layer_Player, true);
        Physics2D.IgnoreLayerCollision(CommonValue.Layer_Enemy, CommonValue.Layer_Enemy, true);
        Physics2D.IgnoreLayerCollision(CommonValue.Layer_TargetScanner, CommonValue.Layer_Bullet, true);
        Physics2D.IgnoreLayerCollision(CommonValue.Layer_TargetScanner, CommonValue.Layer_TargetScanner, true);
        Physics2D.IgnoreLayerCollision(CommonValue.Layer_TargetScanner, CommonValue.Layer_Player, true);
        Physics2D.IgnoreLayerCollision(CommonValue.Layer_TargetScanner, CommonValue.Layer_Default, true);
        Physics2D.IgnoreLayerCollision(CommonValue.Layer_TargetScanner, CommonValue.Layer_Boundary, true);

        // No matching RemoveListener calls exist in this class.
        Singleton<GameEvent>.Instance.GameEvent_PlayerDidDie.AddListener(OnPlayerDie);
        Singleton<GameEvent>.Instance.GameEvent_StageClear.AddListener(OnStageClear);
        Singleton<GameEvent>.Instance.GameEvent_PlayerWillDie.AddListener(OnPlayerWillDie);
        // Finishing or cancelling an ad both unpause by setting timeScale back to 1.
        Singleton<GameEvent>.Instance.GameEvent_AdComplete.AddListener(() =>
        {
            PauseGame(false);
        });
        Singleton<GameEvent>.Instance.GameEvent_AdCancel.AddListener(() =>
        {
            PauseGame(false);
        });
        Singleton<GameEvent>.Instance.GameEvent_Guide_Over.AddListener(OnGuideOver);

        // Restores the cleared-stage count. StartGame uses it to choose between the guide (at 0)
        // and starting rotation and spawning directly.
        Singleton<Difficulty>.Instance.GameStages = Singleton<PlayerSave>.Instance.GetGameSaveData().GameStages;

        GUIStyle style = GUIStyle.none;
        style.normal.background = new Texture2D(200, 100);
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = new Color(1,1,1);
        style.fontSize = 40;
        this.m_guiStyle = style;

        // Initialised here so that Start can put the saved money into it.
        Singleton<DepotManager>.Instance.Init();
    }

    // Use this for initialization
    void Start()
    {
        // Pushes the saved money into DepotManager, then raises Mall_Update so listeners can
        // refresh from it.
        Singleton<DepotManager>.Instance.SetMoney(Singleton<PlayerSave>.Instance.GetGameSaveData().Money);
        Singleton<GameEvent>.Instance.GameEvent_Mall_Update.Invoke();
        // First-launch grant: builds a shield from the first ShieldEnhancementConfig entry,
        // records level 1 for its type, clears any existing enhancement of that type and grants
        // the shield. It then clears the flag and saves, so this runs once per save file.
        if (Singleton<PlayerSave>.Instance.GetGameSaveData().IsFirstEnterGame)
        {
            ShieldEnhancement shield = new ShieldEnhancement(Instance.EnhancementSetting.ShieldEnhancementConfig[0].ShieldPrefab,Instance.EnhancementSetting.ShieldEnhancementConfig[0].CD);
            Instance.EnhancementSetting.AddEnhancementLevel(shield.GetEnhancementType(), 1);
            Instance.EnhancementSetting.ClearEnhancementByType(shield.GetEnhancementType());
            Instance.EnhancementSetting.GainEnhancement(shield);
            Logger.LogCyan("Enhancemeny Once");
            GameSaveData data = Singleton<PlayerSave>.Instance.GetGameSaveData();
            data.IsFirstEnterGame = false;
            Singleton<PlayerSave>.Instance.SetGameData(data);
        }

        // Runs after the grant so the Ready state and the StageInit event follow setup.
        InitGame();
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_isForbidInput && !IsGamePaused)
        {
            // A press is handled per state. A release matters only while Running, where it raises
            // EndCharge.
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
            {
                if (m_gameState == EGameState.Ready)
                {
                }
                else if (m_gameState == EGameState.Running)
                {
                    // One press fires once and announces the shot; holding the button is not
                    // tracked here.
                    if (m_currentPlayer != null)
                    {
                        m_currentPlayer.Fire();
                        Singleton<GameEvent>.Instance.GameEvent_PlayerShoot.Invoke();
                    }
                }
                else if (m_gameState == EGameState.Over)
                {
                    // In Over, a press resets to stage 0 in the Ready state; it does not start the
                    // stage.
                    InitGame();
                }
                else if (m_gameState == EGameState.Survived)
                {
                }
            }
            else if (Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.Space))
            {
                if (m_gameState == EGameState.Running)
                {
                    Singleton<GameEvent>.Instance.GameEvent_UIOnPlayerEndCharge.Invoke();
                }
            }
        }

        // Landscape rotates the camera container 90° and sets orthographic size 17.78. Portrait
        // resets the rotation and uses size 10. Any other orientation only updates the stored
        // value.
        if (m_lastScreenOrientation != Screen.orientation)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                CameraContainer.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                Camera.main.orthographicSize = 17.78f;
            }
            else if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                CameraContainer.rotation = Quaternion.identity;
                Camera.main.orthographicSize = 10f;
            }
            m_lastScreenOrientation = Screen.orientation;
        }
    }

    /// <summary>
    /// Resets to the first stage and clears player, bullets and enemies through LayerSetting.Clear,
    /// then raises StageInit. No player exists again until StartGame.
    /// </summary>
    public void InitGame()
    {
        m_stageIndex = 0;
        ClearStage();
        m_gameState = EGameState.Ready;
        Singleton<GameEvent>.Instance.GameEvent_StageInit.Invoke();
    }

    public void StartGame()
    {
        // Past the end of the stage list it falls back to InitGame instead of starting a stage.
        if (m_stageIndex < m_stageProgress.StageSettingList.Count)
        {
            if (m_currentPlayer == null)
            {
                CreatePlayer();
            }
            else
            {
            }
            // With at least one cleared stage, the launcher rotates and enemies spawn at once. At
            // 0, both wait for OnGuideOver, and the launcher is first aimed at 58° before the
            // guide starts.
            if (Singleton<Difficulty>.Instance.GameStages > 0)
            {
                m_currentPlayer.StartRotate();
            }
            if (Singleton<Difficulty>.Instance.GameStages > 0)
            {
                EnemyCreator.StartCreateEnemy(m_stageProgress.StageSettingList[m_stageIndex]);
            }
            m_gameState = EGameState.Running;
            // Raised before the guide branch. Player.OnStageStart listens to it, equips the
            // stage's weapon and zeros EXP.
            Singleton<GameEvent>.Instance.GameEvent_StageStart.Invoke(m_stageIndex);
            UMengSDK.Instance.StartLevel();
            if (Singleton<Difficulty>.Instance.GameStages == 0)
            {
                this.CurrentPlayer.CurrentLauncher.transform.rotation = Quaternion.Euler(0,0,58);
                Singleton<GameEvent>.Instance.GameEvent_Guide_Start.Invoke(1);
            }
        }
        else
        {
            InitGame();
        }
    }

    public void StartNextStage()
    {
        StartGame();
    }

    /// <summary>
    /// Does the two steps StartGame skips on the first run: rotation and enemy spawning for the
    /// current stage. It needs m_currentPlayer to be set.
    /// </summary>
    void OnGuideOver()
    {
        this.m_currentPlayer.StartRotate();
        EnemyCreator.StartCreateEnemy(m_stageProgress.StageSettingList[m_stageIndex]);
    }

    /// <summary>
    /// Records the score, then increments and saves the cleared-stage count. EXP is converted to
    /// money with Score2MoneyFactor and floored, e.g. 250 EXP at a factor of 0.1 gives 25.
    /// </summary>
    void OnStageClear()
    {
        RecordHighestScore(CurrentPlayer);//记录最高分数
        UMengSDK.Instance.FinishLevel();
        Singleton<GameEvent>.Instance.GameEvent_SDK_SendEvent.Invoke(CurrentPlayer);
        // Incremented before saving, so the next StartGame sees a nonzero count and skips the
        // guide.
        Singleton<Difficulty>.Instance.GameStages++;
        GameSaveData data = Singleton<PlayerSave>.Instance.GetGameSaveData();
        data.GameStages = Singleton<Difficulty>.Instance.GameStages;
        Singleton<PlayerSave>.Instance.SetGameData(data);
        Singleton<DepotManager>.Instance.AddMoney(Mathf.FloorToInt(CurrentPlayer.GetEXPContainer.EXP * CommonValue.Score2MoneyFactor));
        m_gameState = EGameState.Survived;

        AudioManager.Instance.PlaySound(StageClearSound);

        if (IsLastStage)
        {
        }
    }

    /// <summary>
    /// Raised by Player when a revive is offered. It saves the respawn count that Player has
    /// already decremented, so a later spawn reloads it in GetDifficultyBonus.
    /// </summary>
    void OnPlayerWillDie(Player player)
    {
        GameSaveData data = Singleton<PlayerSave>.Instance.GetGameSaveData();
        if (data != null)
        {
            data.RespawnLimit = player.RespawnLimit;
            Singleton<PlayerSave>.Instance.SetGameData(data);
        }
    }

    /// <summary>
    /// Handles the final death: drops the player reference, stops spawning, records the score, pays
    /// out EXP as money the same way a stage clear does, switches to Over and increments the saved
    /// death count.
    /// </summary>
    void OnPlayerDie(Player player)
    {
        m_currentPlayer = null;
        EnemyCreator.StopCreateEnemy();
        if (!Singleton<Difficulty>.Instance.IsSurvivalMode)
        {
        }
        RecordHighestScore(player);

        Singleton<DepotManager>.Instance.AddMoney(Mathf.FloorToInt(player.GetEXPContainer.EXP * CommonValue.Score2MoneyFactor));
        m_gameState = EGameState.Over;
        UMengSDK.Instance.FailLevel();
        GameSaveData data = Singleton<PlayerSave>.Instance.GetGameSaveData();
        data.AllDieCount++;
        Singleton<PlayerSave>.Instance.SetGameData(data);
        Singleton<GameEvent>.Instance.GameEvent_SDK_SendEvent.Invoke(player);
    }

    private void RecordHighestScore(Player player)
    {
        // EXP is truncated before the comparison, and the save is written only when the result is
        // strictly higher, e.g. 99.7 EXP is stored as 99.
        int currentEXP = (int)player.GetEXPContainer.EXP;
        GameSaveData data = Singleton<PlayerSave>.Instance.GetGameSaveData();
        if (currentEXP > data.HighestScore)
        {
            data.HighestScore = currentEXP;
            Singleton<PlayerSave>.Instance.SetGameData(data);
        }
    }

    public void ClearStage()
    {
        LayerSetting.Clear();
    }

    public void CreatePlayer()
    {
        // Spawns the player at the origin under PlayerLayer with rotation stopped; StartGame or
        // OnGuideOver starts rotation later.
        m_currentPlayer = PlayerSetting.CreatePlayer(Vector3.zero, Quaternion.identity, LayerSetting.PlayerLayer);
        m_currentPlayer.StopRotate();
    }

    public void SetModeStartTime()
    {
        // Uses Time.time, which is scaled time, so mode play time does not advance while timeScale
        // is 0.
        m_modeStartTime = Time.time;
    }

    public float GetModePlayTime()
    {
        return Time.time - m_modeStartTime;
    }

    public void PauseGame(bool isPaused)
    {
        // Sets only 0 or 1, replacing any other timeScale set elsewhere.
        Time.timeScale = isPaused ? 0 : 1;
    }
}
