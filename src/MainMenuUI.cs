/*
 * Main menu holding the main area and the mode area on one rotator transform. The new-game and
 * back events tween the rotator to switch between the two areas. The whole menu shows on stage
 * init and hides when a stage starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class MainMenuUI : PanelBase
{
    MainArea m_areaMain;
    Transform m_rotator;
    ModeArea m_areaMode;

    protected override void Init(Transform tran)
    {
        m_rotator = tran.Find("rotator");
        m_areaMain = PanelAreaBase.Create<MainArea>(m_rotator.Find("mainPanel"));
        // Both areas are children of the rotator, so rotating it carries them together.
        m_areaMode = PanelAreaBase.Create<ModeArea>(m_rotator.Find("modePanel"));
    }

    protected override void InitEvent()
    {
        Singleton<GameEvent>.Instance.GameEvent_UIMainMenuClickNewGame.AddListener(OnClickNewGame);
        Singleton<GameEvent>.Instance.GameEvent_UIModeClickBack.AddListener(OnClickBack);
        Singleton<GameEvent>.Instance.GameEvent_StageInit.AddListener(OnStageInit);
        Singleton<GameEvent>.Instance.GameEvent_StageStart.AddListener(OnStageStart);
    }

    void OnClickNewGame()
    {
        // DOTween turns the rotator to -90 degrees on X over half a second; OnClickBack returns it
        // to 0.
        m_rotator.DORotate(new Vector3(-90, 0, 0), 0.5f);
    }

    void OnClickBack()
    {
        m_rotator.DORotate(new Vector3(0, 0, 0), 0.5f);
    }

    void OnStageInit()
    {
        ShowPanel(true);
    }
    /// <summary>
    /// The stage index is ignored here, so any stage start hides the menu.
    /// </summary>
    void OnStageStart(int index)
    {
        ShowPanel(false);
    }
}
