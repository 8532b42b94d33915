/*
 * Shows in-game run progress: a slider with a percentage label, a wave title that fades in with a
 * pop, and a stage title that slides across the screen. Each title has one sequence with auto-kill
 * off; it is built on first use and restarted on later calls, and it hides its text when it ends.
 * Showing this area also moves the main-menu tutorial past its first step by saving MainMenuCount
 * as 1.
 */
#pragma warning disable 109
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
#pragma warning restore 109


public class ProgressArea : PanelAreaBase
{
    private Slider m_progressSlider;
    private TMPro.TextMeshProUGUI m_progressText, m_titleText;

    private TMPro.TextMeshProUGUI m_stageClearText, m_stageTitleText;
    private Sequence m_waveTitleAnimSeq, m_stageTitleAnimSeq;

    protected override void Init(Transform tran)
    {
        m_progressSlider = tran.Find("progress/progressSlider").GetComponent<Slider>();
        m_progressText = m_progressSlider.handleRect.Find("progressText").GetComponent<TMPro.TextMeshProUGUI>();
        m_titleText = tran.Find("WaveTitle").GetComponent<TMPro.TextMeshProUGUI>();
        m_titleText.gameObject.TrySetActive(false);

        m_stageClearText = tran.Find("StageClearText").GetComponent<TMPro.TextMeshProUGUI>();
        m_stageClearText.gameObject.TrySetActive(false);

        m_stageTitleText = tran.Find("StageTitle").GetComponent<TMPro.TextMeshProUGUI>();
        m_stageTitleText.gameObject.TrySetActive(false);
    }

    protected override void OnShow()
    {
        base.OnShow();

        GameSaveData gameSaveData = Singleton<PlayerSave>.Instance.GetGameSaveData();
        // Only the first step is advanced here, so ModeChooseArea shows guide2 on its next visit;
        // other counts are left unchanged.
        if (gameSaveData.MainMenuCount == 0)
        {
            gameSaveData.MainMenuCount++;
            Singleton<PlayerSave>.Instance.SetGameData(gameSaveData);
        }
    }

    protected override void InitEvent()
    {
    }

    public void ShowStageTitle(int index)
    {
        this.m_stageTitleText.gameObject.TrySetActive(true);
        // The label is GameStages + 1, so 0 stages gives "Stage 1", or "Bonus" while in a bonus
        // stage.
        string stage = MainScene.Instance.StageProgress.IsInBonusStage
                    ? "Bonus"
                    : (Singleton<Difficulty>.Instance.GameStages + 1).ToString();
        m_stageTitleText.SetText(string.Format("Stage {0}", stage));
        // Put back at x -1460 on every call, where the slide-in starts.
        m_stageTitleText.rectTransform.anchoredPosition = new Vector2(-1460, 256);

        if (m_stageTitleAnimSeq == null)
        {
            m_stageTitleAnimSeq = DOTween.Sequence();

            m_stageTitleAnimSeq.SetAutoKill(false);

            // Timeline: slides to x 0 in 0.5 s, pops to 1.2 and back over 0.4 s, holds for 2 s,
            // slides out to x 1460 in 0.5 s and then hides, 3.4 s in all.
            m_stageTitleAnimSeq.Append(m_stageTitleText.rectTransform.DOAnchorPosX(0, 0.5f));
            m_stageTitleAnimSeq.Append(m_stageTitleText.rectTransform.DOScale(1.2f, 0.2f));
            m_stageTitleAnimSeq.Append(m_stageTitleText.rectTransform.DOScale(1f, 0.2f));

            m_stageTitleAnimSeq.AppendInterval(2f);

            m_stageTitleAnimSeq.Append(m_stageTitleText.rectTransform.DOAnchorPosX(1460, 0.5f));

            m_stageTitleAnimSeq.AppendCallback(() =>
            {
                m_stageTitleText.gameObject.TrySetActive(false);
            });
        }
        else
        {
            m_stageTitleAnimSeq.Restart();
        }

    }

    public void ShowStageClearText()
    {
    }

    public void HideStageClearText()
    {
        m_stageClearText.gameObject.TrySetActive(false);
    }

    public void SetProgress(float current, float max)
    {
        // The ratio is clamped to 0–1, so 30 of 120 gives 0.25 and the label "25%"; the label
        // shows the ratio times 100 with no decimals.
        float progressValue = Mathf.Clamp01(current / max);
        m_progressSlider.value = progressValue;
        m_progressText.SetText(string.Format("{0:0}%", progressValue * 100));
    }

    public void ShowWaveTitle(EnemyWave wave)
    {
        // The warning sound plays even when the wave has no title and nothing is shown.
        PlayWaveSound(wave.WaveWarnSound);

        string title = wave.WaveTitle;

        if (string.IsNullOrEmpty(title))
        {
            return;
        }

        m_titleText.SetText(title);

        // Alpha starts at 0 so the first build fades in from transparent.
        m_titleText.gameObject.TrySetActive(true); Color color = m_titleText.color;

        color.a = 0;
        m_titleText.color = color;

        if (m_waveTitleAnimSeq == null)
        {
            m_waveTitleAnimSeq = DOTween.Sequence();

            m_waveTitleAnimSeq.SetAutoKill(false);

            // Timeline: fades in and scales to 2 together over 0.2 s, scales back to 1 over 0.2 s,
            // holds for 2 s, fades out over 0.2 s, then hides.
            m_waveTitleAnimSeq.Append(m_titleText.DOFade(1, 0.2f));
            m_waveTitleAnimSeq.Insert(0, m_titleText.DOScale(2, 0.2f));
            m_waveTitleAnimSeq.Append(m_titleText.DOScale(1, 0.2f));

            m_waveTitleAnimSeq.AppendInterval(2f);

            m_waveTitleAnimSeq.Append(m_titleText.DOFade(0, 0.2f));

            m_waveTitleAnimSeq.OnComplete(() =>
            {
                m_titleText.gameObject.TrySetActive(false);
            });
        }
        else
        {
            m_waveTitleAnimSeq.Restart();
        }
    }

    private void PlayWaveSound(AudioSet sound)
    {
        // Skips a null set or a set whose Sound is null.
        if (sound != null && sound.Sound != null)
        {
            AudioManager.Instance.PlaySound(sound);
        }
    }
}
