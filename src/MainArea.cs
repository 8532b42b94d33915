/*
 * Main-menu area with continue and new-game buttons. New game only raises
 * GameEvent_UIMainMenuClickNewGame for MainMenuUI to react to. SetContinueBtn enables or disables
 * the continue button and labels it from the saved stage count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainArea : PanelAreaBase
{
    Transform m_btnContent;
    Button m_continueBtn;
    Button m_newGameBtn;
    TextMeshProUGUI m_continueText;

    protected override void Init(Transform tran)
    {
        m_btnContent = tran.Find("btnContent");
        m_continueBtn = m_btnContent.Find("continueBtn").GetComponent<Button>();
        m_continueText = m_continueBtn.transform.Find("text").GetComponent<TextMeshProUGUI>();
        m_newGameBtn = m_btnContent.Find("newGameBtn").GetComponent<Button>();
    }

    protected override void InitEvent()
    {
        m_continueBtn.onClick.AddListener(OnClickContinue);
        m_newGameBtn.onClick.AddListener(OnClickNewGame);
    }

    void OnClickContinue()
    {
        
    }

    void OnClickNewGame()
    {
        Singleton<GameEvent>.Instance.GameEvent_UIMainMenuClickNewGame.Invoke();
    }

    /// <summary>
    /// The label comes from GameStages + 1, so a save with GameStages 2 reads "Continue: Stage 3".
    /// </summary>
    public void SetContinueBtn(bool isHavingData)
    {
        if (isHavingData)
        {
            m_continueBtn.interactable = true;
            // The saved stage count, one-based.
            m_continueText.SetText($"Continue: Stage {Singleton<PlayerSave>.Instance.GetGameSaveData().GameStages + 1}");
        }
        else
        {
            // Without save data the button is not clickable and carries the plain label.
            m_continueBtn.interactable = false;
            m_continueText.SetText("Continue");
        }
    }
}
