/*
 * Shows a score as a whole number in a single text field.
 */
using TMPro;
using UnityEngine;

public class ScoreArea : PanelAreaBase
{
    TextMeshProUGUI m_scoreText;

    protected override void Init(Transform tran)
    {
        m_scoreText = tran.Find("ScoreText").GetComponent<TextMeshProUGUI>();
    }

    protected override void InitEvent()
    {
    }

    public void SetScoreText(float score)
    {
        // The cast truncates toward zero, so 12.9 shows "12" and -0.5 shows "0".
        string scoreStr = ((int)score).ToString();
        m_scoreText.SetText(scoreStr);
    }
}
