/*
 * Runs the revive offer shown when the player is about to die. OnPlayerWillDie pauses the game,
 * shows the panel and starts a countdown on MainScene's coroutine host. Accepting stops the
 * countdown and requests a Recover reward ad. Declining, or letting the countdown run out, raises
 * GameEvent_AdCancel. Recover, AdCancel and a new stage each hide the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdUI : PanelBase
{
    Button m_sureBtn;
    Button m_noBtn;
    TextMeshProUGUI m_countdown;
    Coroutine m_coCountDown;

    protected override void Init(Transform tran)
    {
        m_sureBtn = tran.Find("sureBtn").GetComponent<Button>();
        m_noBtn = tran.Find("noBtn").GetComponent<Button>();
        m_countdown = tran.Find("countdown").GetComponent<TextMeshProUGUI>();
    }

    protected override void InitEvent()
    {
        m_sureBtn.onClick.AddListener(OnClickSure);
        m_noBtn.onClick.AddListener(OnClickNo);

        Singleton<GameEvent>.Instance.GameEvent_StageInit.AddListener(OnStageInit);
        Singleton<GameEvent>.Instance.GameEvent_PlayerWillDie.AddListener(OnPlayerWillDie);

        Singleton<GameEvent>.Instance.GameEvent_Recover.AddListener(() =>
        {
            ShowPanel(false);
        });
        Singleton<GameEvent>.Instance.GameEvent_AdCancel.AddListener(() =>
        {
            ShowPanel(false);
        });
    }

    // 进入新关卡，隐藏界面
    void OnStageInit()
    {
        ShowPanel(false);
    }

    void OnPlayerWillDie(Player player)
    {
        MainScene.Instance.PauseGame(true);
        ShowPanel(true);
        // The coroutine runs on MainScene rather than on this panel, so it keeps going after
        // ShowPanel(false) deactivates this object; for the same reason StopCountDown stops it
        // through MainScene.
        m_coCountDown = MainScene.Instance.StartCoroutine(Co_CountDown());
    }

    void OnClickSure()
    {
        StopCountDown();
        HippoSDK.Instance.ShowAd(HippoSDK.ERewardType.Recover);
    }

    void OnClickNo()
    {
        StopCountDown();
        CancelAd();
    }

    void CancelAd()
    {
        Singleton<GameEvent>.Instance.GameEvent_AdCancel.Invoke();
    }

    void StopCountDown()
    {
        if (m_coCountDown != null)
            MainScene.Instance.StopCoroutine(m_coCountDown);
        // Clearing the handle means a later StopCountDown call skips StopCoroutine.
        m_coCountDown = null;
    }

    IEnumerator Co_CountDown()
    {
        // time runs from 6 down to 0 while the label shows time + 1, so it reads 7, 6 … 1, one
        // real second each; the real-time wait ignores Time.timeScale.
        for (int time = 6; time >= 0; time--)
        {
            m_countdown.SetText((time + 1).ToString());
            yield return new WaitForSecondsRealtime(1);
        }
        // Running out of time ends the same way as pressing the no button.
        CancelAd();
    }
}
