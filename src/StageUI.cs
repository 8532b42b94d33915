/*
 * Heads-up display for a stage, made of sub-areas built in Init. InitEvent wires all of them to
 * game events. Stage init shows only the mode chooser, and stage start swaps it for the HUD areas.
 * A stage clear, a death or a full clear leads to the result area, either directly or after an
 * interstitial ad closes. The weapon area slides over the mode chooser and back.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageUI : PanelBase
{
    ScoreArea m_scoreArea;      //分数面板
    EXPArea m_expArea;          //经验面板（角色升级后显示）
    ProgressArea m_progressArea;//关卡进度
    ClipArea m_clipArea;        //弹夹区域
    ModeChooseArea m_modeChooseArea;//改造相关（历史以及商店）
    StageClearArea m_stageClearArea;//关卡结算
    GuideArea m_guideArea;
    WeaponArea m_weaponArea;    // 武器相关

    /// <summary>
    /// Only some areas are exposed; the clear, guide and weapon areas stay internal.
    /// </summary>
    public ScoreArea AreaScore => m_scoreArea;
    public EXPArea AreaEXP => m_expArea;
    public ProgressArea AreaProgress => m_progressArea;
    public ClipArea AreaClip => m_clipArea;
    public ModeChooseArea AreaModeChoose => m_modeChooseArea;

    /// <summary>
    /// Every area must exist before InitEvent, because several listeners there are methods of the
    /// areas themselves.
    /// </summary>
    protected override void Init(Transform tran)
    {
        m_scoreArea = PanelAreaBase.Create<ScoreArea>(transform.Find("Score"));
        m_expArea = PanelAreaBase.Create<EXPArea>(transform.Find("EXP"));
        m_progressArea = PanelAreaBase.Create<ProgressArea>(transform.Find("Progress"));
        m_clipArea = PanelAreaBase.Create<ClipArea>(transform.Find("Clip"));
        m_modeChooseArea = PanelAreaBase.Create<ModeChooseArea>(transform.Find("Mode"));
        m_stageClearArea = PanelAreaBase.Create<StageClearArea>(transform.Find("Clear"));
        m_guideArea = PanelAreaBase.Create<GuideArea>(transform.Find("Guide"));
        m_weaponArea = PanelAreaBase.Create<WeaponArea>(transform.Find("Weapon"));
    }

    protected override void InitEvent()
    {
        Singleton<GameEvent>.Instance.GameEvent_PlayerEXPChanged.AddListener(OnPlayerEXPChanged);
        Singleton<GameEvent>.Instance.GameEvent_PlayerKillStackChanged.AddListener(OnPlayerKillStackChanged);
        Singleton<GameEvent>.Instance.GameEvent_PlayerLevelUP.AddListener(OnPlayerLevelUP);
        Singleton<GameEvent>.Instance.GameEvent_StageTimerUpdate.AddListener(OnStageTimeUpdate);
        Singleton<GameEvent>.Instance.GameEvent_StageWaveComing.AddListener(OnStageWaveComing);
        Singleton<GameEvent>.Instance.GameEvent_StageStart.AddListener(OnStageStart);
        Singleton<GameEvent>.Instance.GameEvent_StageClear.AddListener(OnStageClear);
        Singleton<GameEvent>.Instance.GameEvent_PlayerClipChanged.AddListener(OnPlayerClipChanged);
        Singleton<GameEvent>.Instance.GameEvent_StageInit.AddListener(OnStageInit);
        // The HUD hides during the revive prompt and returns on Recover or on AdCancel.
        Singleton<GameEvent>.Instance.GameEvent_PlayerWillDie.AddListener((Player player) =>
        {
            ShowPanel(false);
        });
        Singleton<GameEvent>.Instance.GameEvent_PlayerDidDie.AddListener(OnPlayerDidDie);
        // A full clear reuses the death path with the current player, so UpdateInfo receives true
        // here as well.
        Singleton<GameEvent>.Instance.GameEvent_AllStagesClear.AddListener(() =>
        {
            OnPlayerDidDie(MainScene.Instance.CurrentPlayer);
        });
        Singleton<GameEvent>.Instance.GameEvent_Recover.AddListener(() =>
        {
            ShowPanel(true);
        });
        Singleton<GameEvent>.Instance.GameEvent_AdCancel.AddListener(() =>
        {
            ShowPanel(true);
        });
        Singleton<GameEvent>.Instance.GameEvent_Guide_Start.AddListener(m_guideArea.ShowGuide);
        Singleton<GameEvent>.Instance.GameEvent_Guide_Over.AddListener(OnGuideOver);
        Singleton<GameEvent>.Instance.GameEvent_Depot_MoneyUpdate.AddListener(OnMoneyUpdate);
        Singleton<GameEvent>.Instance.GameEvent_Mall_Update.AddListener(OnMallUpdate);
        Singleton<GameEvent>.Instance.GameEvent_Mall_SelectUpgrade.AddListener(OnSelectUpgrade);
        Singleton<GameEvent>.Instance.GameEvent_Weapon_Open.AddListener(OnClickWeapon);
        Singleton<GameEvent>.Instance.GameEvent_Weapon_Close.AddListener(OnCloseWeapon);
        // When an interstitial closes, the result area is shown after a short real-time delay.
        Singleton<GameEvent>.Instance.GameEvent_InterADClose.AddListener(() =>
        {
            MainScene.Instance.StartCoroutine(DelayShowStageClear());
        });
        Singleton<GameEvent>.Instance.GameEvent_MoneyTimes.AddListener(m_stageClearArea.RefreshMoneyBonus);
        Singleton<GameEvent>.Instance.GameEvent_Guide_Upgrade_Over.AddListener(m_modeChooseArea.OnGuideUpgradeOver);
    }

    void OnPlayerEXPChanged(Player player, float exp)
    {
        // The score area displays the player's EXP value.
        m_scoreArea.SetScoreText(exp);
    }

    void OnPlayerKillStackChanged(Player player, int killStack)
    {
        m_expArea.ShowKillStack(killStack);
    }

    void OnPlayerLevelUP(Player player, LevelUpSetting levelSetting, int level)
    {
        m_expArea.ShowLevelUPText(level);
    }

    void OnStageTimeUpdate(float current, float max)
    {
        m_progressArea.SetProgress(current, max);
    }

    void OnStageWaveComing(EnemyWave wave)
    {
        m_progressArea.ShowWaveTitle(wave);
    }

    /// <summary>
    /// These steps reverse OnStageInit: the chooser, result and weapon areas close and the HUD
    /// areas open.
    /// </summary>
    void OnStageStart(int index)
    {
        m_progressArea.HideStageClearText();
        ShowPanel(true);
        m_progressArea.ShowStageTitle(index);

        m_modeChooseArea.ShowArea(false);
        m_stageClearArea.ShowArea(false);
        m_weaponArea.ShowArea(false);
        m_scoreArea.ShowArea(true);
        m_expArea.ShowArea(true);
        m_progressArea.ShowArea(true);
        m_clipArea.ShowArea(true);
        m_guideArea.ShowArea(true);
    }

    /// <summary>
    /// On a clear, UpdateInfo receives false, and the result area appears after a one-second delay.
    /// </summary>
    void OnStageClear()
    {
        m_progressArea.ShowStageClearText();
        MainScene.Instance.StartCoroutine(Co_DelayStageClear());
        m_stageClearArea.UpdateInfo(MainScene.Instance.CurrentPlayer, false);
    }

    /// <summary>
    /// The delay is scaled time. If an interstitial is ready, it is shown and the InterADClose
    /// listener later shows the result area; otherwise the area is shown at once.
    /// </summary>
    IEnumerator Co_DelayStageClear()
    {
        yield return new WaitForSeconds(1);
        if (HippoSDKInter.Instance.IsReady)
        {
            HippoSDKInter.Instance.ShowInterAD();
        }
        else
        {
            m_stageClearArea.ShowArea(true);
        }
    }

    /// <summary>
    /// Waits in real time, then unpauses before showing the result area.
    /// </summary>
    IEnumerator DelayShowStageClear()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        MainScene.Instance.PauseGame(false);
        m_stageClearArea.ShowArea(true);
    }

    void OnPlayerClipChanged(Player player, int delta, int current, int max)
    {
        m_clipArea.SetClipText(current, delta, max);
    }

    /// <summary>
    /// Only the mode chooser stays visible between stages; its button text is refreshed each time.
    /// </summary>
    void OnStageInit()
    {
        ShowPanel(true);
        m_modeChooseArea.ShowArea(true);
        m_scoreArea.ShowArea(false);
        m_expArea.ShowArea(false);
        m_progressArea.ShowArea(false);
        m_clipArea.ShowArea(false);
        m_stageClearArea.ShowArea(false);
        m_guideArea.ShowArea(false);
        m_weaponArea.ShowArea(false);

        int gameStage = Singleton<PlayerSave>.Instance.GetGameSaveData().GameStages;
        m_modeChooseArea.RefreshBtnText();
    }

    void OnPlayerDidDie(Player player)
    {
        // Silent players skip the whole result flow.
        if (player.IsSlient) return;
        // Input stays blocked from the death until whatever clears IsForbidInput.
        MainScene.Instance.IsForbidInput = true;
        MainScene.Instance.StartCoroutine(Co_DelayStageClear());
        m_stageClearArea.UpdateInfo(player, true);
    }

    void OnGuideOver()
    {
        m_guideArea.ShowGuide(-1);
        m_guideArea.ShowArea(false);
    }

    /// <summary>
    /// The chooser and the weapon area both show the money, so both are refreshed.
    /// </summary>
    void OnMoneyUpdate(int money)
    {
        m_modeChooseArea.RefreshMoney(money);
        m_weaponArea.RefreshMoney(money);
    }

    void OnMallUpdate()
    {
    }

    void OnSelectUpgrade(Enhancement enhancement)
    {

    }

    void OnClickWeapon()
    {
        ShowWeaponAreaAnim();
    }

    /// <summary>
    /// The weapon area is placed one full screen above and eases down to 0 in 0.41 s with OutBack.
    /// The chooser is hidden only after arrival, so it stays behind the sliding panel.
    /// </summary>
    void ShowWeaponAreaAnim()
    {
        m_weaponArea.ShowArea(true);
        // 全屏图片的高度
        float panelHeight = 1911;
        m_weaponArea.Tran.anchoredPosition = new Vector2(0, panelHeight);
        m_weaponArea.ShowKuangBG(true);
        m_weaponArea.Tran.DOAnchorPosY(0, 0.41f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            m_modeChooseArea.ShowArea(false);
            m_weaponArea.ShowKuangBG(false);
            m_weaponArea.ShowFakePlayerAndEnemy();
        });
    }

    void OnCloseWeapon()
    {
        HideWeaponAreaAnim();
    }

    /// <summary>
    /// Reverse of the slide-in: the chooser is shown first, and the weapon area deactivates only
    /// after it has moved back up.
    /// </summary>
    void HideWeaponAreaAnim()
    {
        m_modeChooseArea.ShowArea(true);
        m_weaponArea.ShowKuangBG(true);
        // Must equal the height used in ShowWeaponAreaAnim so that the exit mirrors the entry.
        float panelHeight = 1911;
        m_weaponArea.Tran.DOAnchorPosY(panelHeight, 0.41f).OnComplete(() =>
        {
            m_weaponArea.ShowArea(false);
        });
    }
}
