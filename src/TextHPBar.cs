/*
 * HP bar that also prints HP as text, scaled by 10 and rounded up, on Init and on each change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class TextHPBar : HPBar
{
    private TextMeshProUGUI m_hpText;

    public override void Init(HPContainer hpContainer)
    {
        base.Init(hpContainer);
        // Example: HP 2.31 becomes 23.1 and shows 24; HP 0 shows 0.
        m_hpText.SetText(string.Format("{0}", Mathf.CeilToInt(hpContainer.HP * 10)));
    }

    protected override void Awake()
    {
        base.Awake();
        m_hpText = transform.Find("HPText").gameObject.GetComponent<TextMeshProUGUI>();
    }


    protected override void OnHPChanged(HPContainer hpContainer, float current, float maxHP)
    {
        base.OnHPChanged(hpContainer, current, maxHP);
        // Text reads hpContainer.HP directly, while the base fill uses the event's current and
        // maxHP arguments.
        m_hpText.SetText(string.Format("{0}", Mathf.CeilToInt(hpContainer.HP * 10)));
    }
}
