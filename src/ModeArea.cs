/*
 * Mode-selection area. Each story button writes a difficulty index into the shared Difficulty
 * singleton, turns survival mode off and starts the game. The endless button uses index 0 with
 * survival mode on. Back raises an event that MainMenuUI answers by rotating the menu back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModeArea : PanelAreaBase
{
    public Transform m_btnContent;
    public Button m_easyBtn;
    public Button m_normalBtn;
    public Button m_insaneBtn;
    public Button m_endlessBtn;
    public Button m_backBtn;
    public TextMeshProUGUI m_endlessText;

    protected override void Init(Transform tran)
    {
        m_btnContent = tran.Find("btnContent");
        m_easyBtn = m_btnContent.Find("easyBtn").GetComponent<Button>();
        m_normalBtn = m_btnContent.Find("normalBtn").GetComponent<Button>();
        m_insaneBtn = m_btnContent.Find("insaneBtn").GetComponent<Button>();
        m_endlessBtn = m_btnContent.Find("endlessBtn").GetComponent<Button>();
        m_backBtn = m_btnContent.Find("backBtn").GetComponent<Button>();
        m_endlessText = m_endlessBtn.transform.Find("text").GetComponent<TextMeshProUGUI>();
    }

    protected override void InitEvent()
    {
        // The mapping runs in reverse of the button order: easy passes 2, normal passes 1, insane
        // passes 0.
        m_easyBtn.onClick.AddListener(() => OnClickStoryModeBtn(2));
        m_normalBtn.onClick.AddListener(() => OnClickStoryModeBtn(1));
        m_insaneBtn.onClick.AddListener(() => OnClickStoryModeBtn(0));
        m_endlessBtn.onClick.AddListener(OnClickEndlessMode);
        m_backBtn.onClick.AddListener(OnClickBack);
    }

    void OnClickStoryModeBtn(int difficultyIndex)
    {
        // Both Difficulty fields are written before StartGame is called.
        Singleton<Difficulty>.Instance.GameDifficulty = difficultyIndex;
        Singleton<Difficulty>.Instance.IsSurvivalMode = false;
        MainScene.Instance.StartGame();
    }

    void OnClickEndlessMode()
    {
        // Endless mode always uses index 0, the same index as the insane button, and differs from
        // it only by the survival flag.
        Singleton<Difficulty>.Instance.GameDifficulty = 0;
        Singleton<Difficulty>.Instance.IsSurvivalMode = true;
        MainScene.Instance.StartGame();
    }

    void OnClickBack()
    {
        // This area does not move itself; MainMenuUI listens for this event and rotates the menu
        // back.
        Singleton<GameEvent>.Instance.GameEvent_UIModeClickBack.Invoke();
    }
}
