/*
 * Drives the upgrade shop: a row of toggles picks damage, clip size or shield, and the nested
 * DescArea shows that enhancement's name, description, level and cost, and handles buying.
 * Selecting a tab reads the current enhancement from MainScene's EnhancementSetting and passes it
 * to DescArea.SetDesc. A purchase spends money, raises the level, can also raise a linked parent
 * enhancement, refreshes the display, plays effects and sounds, and writes the save data. Init
 * must run before SetDescDamage or ClearAllUpgradeEffects, because both use the tab container and
 * DescArea it creates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using static EnhancementSettingConfig;

/// <summary>
/// 升级商店区域
/// </summary>
public class ModeShopArea
{
    DescArea m_descArea;
    Transform m_tabContent;

    /// <summary>
    /// Filled in child order from the "content" container; each child is expected to carry a
    /// Toggle.
    /// </summary>
    List<Toggle> m_tabs;

    public Transform Tran;

    /// <summary>
    /// Cleared only while SetDescDamage selects the default tab, so that choice makes no tab sound.
    /// </summary>
    bool m_playSFX = true;

    public void Init(Transform tran)
    {
        Tran = tran;
        m_tabContent = tran.Find("content");

        m_tabs = new List<Toggle>();
        for (int i = 0; i < m_tabContent.childCount; i++)
        {
            var toggle = m_tabContent.GetChild(i).GetComponent<Toggle>();
            m_tabs.Add(toggle);
            // Only reacts when a toggle turns on, and routes by the toggle's object name, so the
            // tab objects must be named as OnClickTab expects.
            toggle.onValueChanged.AddListener((bool isOn) => {
                if (isOn)
                    OnClickTab(toggle.name);
                });
        }
        m_descArea = new DescArea();
        m_descArea.Init(tran.Find("desc"));

        SetDescDamage();
    }

    public void SetDescDamage()
    {
        m_playSFX = false;
        // Turning the toggle on raises onValueChanged only if it was off; the explicit OnClickTab
        // call below refreshes the description even when it was already on, and the cleared flag
        // keeps both paths silent.
        m_tabContent.Find("tabDamage").GetComponent<Toggle>().isOn = true;
        m_tabContent.Find("tabDamage/icon").GetComponent<SpriteChanger>().OnTargetChanged(true);
        OnClickTab("tabDamage");
        m_playSFX = true;
    }

    void OnClickTab(string tabName)
    {
        EEnhancementType eEnhancementType;
        if (tabName == "tabShield")
        {
            eEnhancementType = EEnhancementType.UpgradeShield;
        }
        else if (tabName == "tabClipsize")
        {
            eEnhancementType = EEnhancementType.UpgradeClipSize;
        }
        else if (tabName == "tabDamage")
        {
            eEnhancementType = EEnhancementType.UpgradeDamage;
        }
        else
        {
            // Unknown tab names leave the previous description unchanged.
            return;
        }

        Enhancement enhancement = MainScene.Instance.EnhancementSetting.GetEnhancement(eEnhancementType);
        m_descArea.SetDesc(enhancement);
        // Restarting the index means each tab's purchase sounds begin again from the first clip.
        m_descArea.UpgradeSoundIndex = 0;
        if (m_playSFX)
        {
            AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.UpgradeTabSound);
        }
    }
    /// <summary>
    /// 清除升级特效
    /// </summary>
    public void ClearAllUpgradeEffects()
    {
        m_descArea.ClearAllUpgradeEffect();
    }

    /// <summary>
    /// Description and buy button for one enhancement; m_enhancement holds whatever SetDesc last
    /// received, and OnClickBuy acts on it.
    /// </summary>
    public class DescArea
    {
        TextMeshProUGUI m_name;
        TextMeshProUGUI m_desc;
        TextMeshProUGUI m_level;

        Button m_btnBuy;
        TextMeshProUGUI m_buyText;
        Enhancement m_enhancement;
        public int UpgradeSoundIndex = 0;
        public void Init(Transform tran)
        {
            m_name = tran.Find("content/name").GetComponent<TextMeshProUGUI>();
            m_desc = tran.Find("desc").GetComponent<TextMeshProUGUI>();
            m_level = tran.Find("content/level").GetComponent<TextMeshProUGUI>();
            m_btnBuy = tran.Find("buy").GetComponent<Button>();
            m_buyText = m_btnBuy.transform.Find("moneyText").GetComponent<TextMeshProUGUI>();

            m_btnBuy.onClick.AddListener(OnClickBuy);
        }

        public void SetDesc(Enhancement enhancement)
        {
            // A null enhancement shows the welcome text and hides the name, level and buy button.
            if(enhancement != null)
            {
                ExtendFunc.TrySetActive(m_level.gameObject, true);
                ExtendFunc.TrySetActive(m_btnBuy.gameObject, true);
                ExtendFunc.TrySetActive(m_name.gameObject, true);


                m_name.SetText(enhancement.GetName());
                m_desc.SetText(enhancement.GetDesc());
                m_level.SetText("Lv. " + enhancement.GetLevel());
                bool isMaxLevel = MainScene.Instance.EnhancementSetting.IsEnhancementMaxLevel(enhancement.GetEnhancementType());
                int cost = MainScene.Instance.EnhancementSetting.GetCost(enhancement.GetEnhancementType());
                // When money is short the button is disabled but still shows the cost, even at max
                // level; "Max Level" appears only when the player can afford the cost.
                if (cost > Singleton<DepotManager>.Instance.Money)
                {
                    m_btnBuy.interactable = false;
                    m_buyText.SetText(cost.ToString());
                }
                else
                {
                    m_btnBuy.interactable = !isMaxLevel;
                    string buyText = isMaxLevel ? "Max Level" : cost.ToString();
                    m_buyText.SetText(buyText);
                }
                // The button's animator runs only while it is clickable, and the scale reset stops
                // a disabled button from staying at a mid-animation size.
                m_btnBuy.GetComponent<Animator>().enabled = m_btnBuy.interactable;
                if (!m_btnBuy.interactable)
                {
                    m_btnBuy.transform.localScale = Vector3.one;
                }
            }
            else
            {
                m_desc.SetText("Welcome to Black Market!");
                ExtendFunc.TrySetActive(m_name.gameObject, false);
                ExtendFunc.TrySetActive(m_level.gameObject, false);
                ExtendFunc.TrySetActive(m_btnBuy.gameObject, false);
            }

            m_enhancement = enhancement;
            // Re-fits the price label's width after its text changes.
            m_buyText.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        }

        void OnClickBuy()
        {
            // The cost is read and deducted before the level rises, so it is the price of the
            // level being bought.
            Singleton<DepotManager>.Instance.ReduceMoney(MainScene.Instance.EnhancementSetting.GetCost(m_enhancement.GetEnhancementType()));
            // Returns the new level, which drives both the bonus check and the next description.
            int level = MainScene.Instance.EnhancementSetting.AddEnhancementLevel(m_enhancement.GetEnhancementType());
            MainScene.Instance.EnhancementSetting.ClearEnhancementByType(m_enhancement.GetEnhancementType());
            MainScene.Instance.EnhancementSetting.GainEnhancement(m_enhancement);

            // For example, if ExtraUpgradeLevel were 5, damage reaching level 1 or 5 would also
            // raise the Launcher level, while shield reaching level 1 would not raise Shield.
            if (level % MainScene.Instance.EnhancementSetting.ExtraUpgradeLevel == 0 
                || (level == 1 && m_enhancement.GetEnhancementType() != EEnhancementType.UpgradeShield)) // 满足任意一个条件会提升上级
            {
                Dictionary<EnhancementSettingConfig.EEnhancementType, EnhancementSettingConfig.EEnhancementType> dict = new Dictionary<EEnhancementType, EEnhancementType>();
                dict.Add(EEnhancementType.UpgradeDamage, EEnhancementType.Launcher);
                dict.Add(EEnhancementType.UpgradeClipSize, EEnhancementType.UpgradeReloadRate);
                dict.Add(EEnhancementType.UpgradeShield, EEnhancementType.Shield);
                // Only the three tab types are mapped, which matches the types OnClickTab can
                // select.
                var upType = dict[m_enhancement.GetEnhancementType()];
                if (!MainScene.Instance.EnhancementSetting.IsEnhancementMaxLevel(upType))
                {
                    // The parent's current level is used to look up the enhancement for its next
                    // step, which then replaces the parent's held enhancement.
                    int nextLevel = MainScene.Instance.EnhancementSetting.LevelDict[upType];
                    Enhancement upEnhancement = MainScene.Instance.EnhancementSetting.GetEnhancement(upType, nextLevel);
                    MainScene.Instance.EnhancementSetting.AddEnhancementLevel(upEnhancement.GetEnhancementType());
                    MainScene.Instance.EnhancementSetting.ClearEnhancementByType(upEnhancement.GetEnhancementType());
                    MainScene.Instance.EnhancementSetting.GainEnhancement(upEnhancement);
                }                
            }

            // Below max, shows the enhancement for the new level; at max, redisplays the stored
            // one, which then reads "Max Level" if affordable.
            if (!MainScene.Instance.EnhancementSetting.IsEnhancementMaxLevel(m_enhancement.GetEnhancementType()))
            {
                Enhancement enhancement = MainScene.Instance.EnhancementSetting.GetEnhancement(m_enhancement.GetEnhancementType(), level);
                SetDesc(enhancement);
            }
            else
                SetDesc(m_enhancement);

            // The index keeps rising but is clamped, so with three clips successive buys play
            // clips 0, 1, 2, 2 and so on until a tab change resets it.
            AudioManager.Instance.PlaySound(
                MainScene.Instance.BuyUpgradeAudioSetting.BuyUpgradeSound[
                    Mathf.Clamp(UpgradeSoundIndex++, 0, MainScene.Instance.BuyUpgradeAudioSetting.BuyUpgradeSound.Count - 1)
                    ]);
            // 强化特效
            Singleton<EffectManager>.Instance.ShowEffect("Upgrade", m_btnBuy.transform.position, Quaternion.identity, m_btnBuy.transform);

            // Lets other listeners refresh after money and levels have changed.
            Singleton<GameEvent>.Instance.GameEvent_Mall_Update.Invoke();

            var data = Singleton<PlayerSave>.Instance.GetGameSaveData();
            // Counts every purchase and reports the total to the analytics SDK as the user level.
            data.EnhanceLevel++;
            UMengSDK.Instance.SetUserLevel(data.EnhanceLevel);
            // During guide step 3 (MainMenuCount 2) a purchase marks the upgrade tutorial done and
            // advances the count so it fires only once.
            if(data.MainMenuCount == 2)
            {
                Singleton<GameEvent>.Instance.GameEvent_Guide_Upgrade_Over.Invoke();
                data.MainMenuCount++;
            }
            // Writes the changed save data back, including the guide counter.
            Singleton<PlayerSave>.Instance.SetGameData(data);
        }

        public void ClearAllUpgradeEffect()
        {
            // Walks from the last child down so the indices still to be visited do not shift when
            // a particle child is removed, leaving non-particle children in place.
            for(int i = m_btnBuy.transform.childCount - 1; i >= 0; i--)
            {
                if (m_btnBuy.transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                {
                    Factory.Destroy(m_btnBuy.transform.GetChild(i));
                }
            }
        }
    }
}
