/*
 * Shows one Enhancement as a clickable list entry. A click broadcasts the bound Enhancement
 * through GameEvent_Mall_SelectUpgrade.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemUpgradeRenderer : ItemRenderer
{
    Button m_button;
    Image m_icon;
    TextMeshProUGUI m_desc;
    Enhancement m_data;

    protected override void Init(Transform tran)
    {
        // The Button sits on the entry's root, while the icon and text are children found by name.
        m_button = tran.GetComponent<Button>();
        m_icon = tran.Find("icon").GetComponent<Image>();
        m_desc = tran.Find("text").GetComponent<TextMeshProUGUI>();
    }

    protected override void InitEvent()
    {
        m_button.onClick.AddListener(OnClick);
    }

    protected override void OnSetData(object data)
    {
        // The data must be an Enhancement: any other object makes m_data null, and the next line
        // then throws.
        m_data = data as Enhancement;
        m_desc.SetText(m_data.GetName());
    }

    protected void OnClick()
    {
        // Sends the Enhancement last set on this entry; before any SetData it sends null.
        Singleton<GameEvent>.Instance.GameEvent_Mall_SelectUpgrade.Invoke(m_data);
    }
}
