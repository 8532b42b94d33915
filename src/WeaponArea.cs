/*
 * Arsenal panel for browsing, buying and equipping weapons. Init builds one BulletEnhancement per
 * configured weapon. OnShow restores the saved choice, creates the player and applies that weapon.
 * The arrows move an index, and SetWeaponEnhancement redraws the icon, text and buy button from
 * the save before applying the weapon to the player. Pressing the shoot mask fires for testing.
 * Each killed fake enemy is respawned in its slot one second later, and OnHide destroys the rest.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WeaponArea : PanelAreaBase
{
    //按钮
    private Button m_btnClose;

    private TextMeshProUGUI m_moneyText;
    private TextMeshProUGUI m_descText;
    private TextMeshProUGUI m_buyMoneyText;
    private TextMeshProUGUI m_useText;
    private TextMeshProUGUI m_selectedText;
    private Button m_buyBtn;
    private Button m_shootMask;
    private Button m_leftArrow;
    private Button m_rightArrow;
    private Image m_icon;
    /// <summary>
    /// Index into m_weaponEnhancement; that list follows WeaponEnhancementConfig order, so both
    /// share indexes.
    /// </summary>
    private int m_currentSelectWeapon = 0;

    private List<Enhancement> m_weaponEnhancement = new List<Enhancement>();

    private Transform m_fakePlayer;
    /// <summary>
    /// Slot 0..2 to live fake enemy; the slot fixes the enemy's y position.
    /// </summary>
    private Dictionary<int, Enemy> m_fakeEnemyDict = new Dictionary<int, Enemy>();
    private Transform m_kuangBG;

    private Transform m_guide1;
    private Transform m_guide2;

    private Transform m_descBG;
    /// <summary>
    /// Parent for the description panel during the first guide step; OnClickRight moves it back to
    /// m_tran.
    /// </summary>
    private Transform m_guide1descpos;

    /// <summary>
    /// Non-null for valid indexes because Init adds only BulletEnhancement; an index outside the
    /// list throws.
    /// </summary>
    private BulletEnhancement GetCurrentEnhancement
    {
        get { return m_weaponEnhancement[m_currentSelectWeapon] as BulletEnhancement; }
    }

    protected override void Init(Transform tran)
    {
        // Each path must match the panel hierarchy, or Find returns null and GetComponent throws.
        m_btnClose = tran.Find("btnClose").GetComponent<Button>();
        m_descBG = tran.Find("descBG");
        m_buyBtn = tran.Find("descBG/btnBuy").GetComponent<Button>();
        m_moneyText = tran.Find("money/text").GetComponent<TextMeshProUGUI>();
        m_descText = tran.Find("descBG/desc").GetComponent<TextMeshProUGUI>();
        m_buyMoneyText = m_buyBtn.transform.Find("moneyText").GetComponent<TextMeshProUGUI>();
        m_useText = m_buyBtn.transform.Find("useText").GetComponent<TextMeshProUGUI>();
        m_selectedText = m_buyBtn.transform.Find("selectedText").GetComponent<TextMeshProUGUI>();
        m_shootMask = tran.Find("shootMask").GetComponent<Button>();
        m_leftArrow = tran.Find("leftArrow").GetComponent<Button>();
        m_rightArrow = tran.Find("rightArrow").GetComponent<Button>();
        m_icon = tran.Find("icon").GetComponent<Image>();
        m_kuangBG = tran.Find("kuangBG");
        m_guide1 = tran.Find("guide1");
        m_guide2 = tran.Find("guide2");
        m_guide1descpos=tran.Find("guide1descpos");
        foreach (var val in MainScene.Instance.EnhancementSetting.WeaponEnhancementConfig)
        {
            BulletEnhancement enhancement = new BulletEnhancement(val.WeaponName, val.WeaponType);
            m_weaponEnhancement.Add(enhancement);
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
       AudioManager.Instance.PlayMusic(1);
        // Reset first so the first weapon is used when the save names no matching weapon.
        m_currentSelectWeapon = 0;
        //恢复到上次选择的武器
        GameSaveData data = PlayerSave.Instance.GetGameSaveData();
        // Only the first saved BulletEnhancement entry counts; its SavedParams[0] is matched
        // against BulletPrefabName.
        foreach (var bullet in data.EnhancementsList)
        {
            if (bullet.EnhancementType == typeof(BulletEnhancement).Name)
            {
                var weaponName = bullet.SavedParams[0] as string;
                int index = 0;
                foreach (var e in m_weaponEnhancement)
                {
                    if ((e as BulletEnhancement).BulletPrefabName == weaponName)
                    {
                        m_currentSelectWeapon = index;
                        break;
                    }
                    index++;
                }

                break;
            }
        }


        //创建默认武器
        MainScene.Instance.CreatePlayer();
        MainScene.Instance.CurrentPlayer.transform.position = Vector3.zero;
        MainScene.Instance.CurrentPlayer.CurrentLauncher.transform.rotation = Quaternion.Euler(0, 0, 90f);
        //应用默认强化
        SetWeaponEnhancement(GetCurrentEnhancement);
        data.OpenArsenalCount++;
        // MainMenuCount of 1 marks the guided first visit: guide1 shows and the description panel
        // moves under guide1descpos. OnClickRight advances to guide2, and OnClickBuy raises the
        // count to end it.
        if (data.MainMenuCount == 1)
        {
            m_guide1.gameObject.TrySetActive(true);
            m_guide2.gameObject.TrySetActive(false);
            m_descBG.transform.SetParent(m_guide1descpos);
        }
        else
        {
            m_guide1.gameObject.TrySetActive(false);
            m_guide2.gameObject.TrySetActive(false);
        }

        // Persists the OpenArsenalCount increment.
        PlayerSave.Instance.SetGameData(data);
    }

    /// <summary>
    /// Spawns three EnemyRect targets at x = -10; y = 3 - 3*i gives 3, 0 and -3. Add throws on an
    /// existing key, so the dictionary must be empty, as OnHide leaves it.
    /// </summary>
    public void ShowFakePlayerAndEnemy()
    {
        //创建假敌人
        float x = -10;
        float offsetY = 3;
        for (int i = 0; i < 3; i++)
        {
            Vector2 pos = new Vector2(x, offsetY - offsetY * i);
            m_fakeEnemyDict.Add(i,
                Factory.Instantiate("EnemyRect", pos, Quaternion.identity,
                    MainScene.Instance.LayerSetting.EnemyLayer).GetComponent<Enemy>());
        }
    }

    /// <summary>
    /// Destroys the fake enemies, then clears the dictionary so a later ShowFakePlayerAndEnemy can
    /// Add the same keys.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();
        foreach (var pair in m_fakeEnemyDict)
        {
            Factory.Destroy(pair.Value.transform);
        }

        m_fakeEnemyDict.Clear();
        MainScene.Instance.ClearStage();
        ClearAllUpgradeEffect();
    }

    protected override void InitEvent()
    {
        m_btnClose.onClick.AddListener(OnClickClose);
        m_buyBtn.onClick.AddListener(OnClickBuy);
        //点击蒙版
        var handle = UGUIClickHandler.Get(m_shootMask.transform);
        handle.OnDown.AddListener(OnShootMaskDown);
        handle.OnUp.AddListener(OnShootMaskUp);

        // An upward gesture on the mask closes the panel, just like btnClose.
        UGUIGesture.Get(m_shootMask.transform,Vector2.up,150f).EventOnSuccess.AddListener(
            OnGestureUp);
        
        
        m_leftArrow.onClick.AddListener(OnClickLeft);
        m_rightArrow.onClick.AddListener(OnClickRight);
        // Receives every enemy death; OnEnemyDie acts only while the panel is active and the enemy
        // is a fake one.
        Singleton<GameEvent>.Instance.GameEvent_EnemyDie.AddListener(OnEnemyDie);
    }

    private void OnGestureUp(GameObject go)
    {
        OnClickClose();
    }

    //延迟生成敌人
    IEnumerator Co_DelayCreateEnemy(int index)
    {
        yield return new WaitForSeconds(1);
        //创建假敌人
        float x = -10;
        float offsetY = 3;
        Vector2 pos = new Vector2(x, offsetY - offsetY * index);
        m_fakeEnemyDict[index] =
            Factory.Instantiate("EnemyRect", pos, Quaternion.identity,
                MainScene.Instance.LayerSetting.EnemyLayer).GetComponent<Enemy>();
    }


    //监听敌人死亡
    private void OnEnemyDie(Enemy enemy)
    {
        // Deaths while the panel is hidden leave the dictionary untouched.
        if (IsActive)
        {
            //创建新的敌人
            int index = -1;
            foreach (var pair in m_fakeEnemyDict)
            {
                if (pair.Value == enemy)
                {
                    // Example: the slot 1 enemy dies and a new one appears at (-10, 0) after one
                    // second. The coroutine runs on CurrentPlayer, so it stops if that object is
                    // disabled or destroyed first.
                    MainScene.Instance.CurrentPlayer.StartCoroutine(Co_DelayCreateEnemy(pair.Key));
                    index = pair.Key;
                }
            }

            // Removing after the loop avoids modifying the dictionary while enumerating it; with
            // no match, nothing is removed.
            m_fakeEnemyDict.Remove(index);
        }
    }

    /// <summary>
    /// Only raises GameEvent_Weapon_Close; the panel is not hidden here.
    /// </summary>
    private void OnClickClose()
    {
        Singleton<GameEvent>.Instance.GameEvent_Weapon_Close.Invoke();
    }

    /// <summary>
    /// Three cases. An unowned weapon is bought: it is gained, paid for, and recorded as owned and
    /// selected. An owned weapon that is not selected is equipped for free. An owned and selected
    /// weapon changes nothing but the guide step, and SetWeaponEnhancement disables the button in
    /// that case.
    /// </summary>
    private void OnClickBuy()
    {
        GameSaveData data = PlayerSave.Instance.GetGameSaveData();
        bool hasUsed = data.PossessWeaponEnhancementList.Contains(GetCurrentEnhancement.BulletPrefabName);
        bool isSelect = data.SelectedWeapon == GetCurrentEnhancement.BulletPrefabName;
        if (!hasUsed)
        {
            //清除前面的
            MainScene.Instance.EnhancementSetting.ClearEnhancementByType(GetCurrentEnhancement.GetEnhancementType());
            //获得强化
            MainScene.Instance.EnhancementSetting.GainEnhancement(GetCurrentEnhancement);
            DepotManager.Instance.ReduceMoney(GetWeaponPrice(GetCurrentEnhancement.BulletPrefabName));
            // Re-read after GainEnhancement and ReduceMoney, which write the save themselves, so
            // the write below keeps the price paid.
            data = PlayerSave.Instance.GetGameSaveData();
            data.PossessWeaponEnhancementList.Add(GetCurrentEnhancement.BulletPrefabName);
            data.SelectedWeapon = GetCurrentEnhancement.BulletPrefabName;
            PlayerSave.Instance.SetGameData(data);
            //改变按钮样式
            SetWeaponEnhancement(GetCurrentEnhancement);
            // Parented to the buy button, where ClearAllUpgradeEffect later finds and removes its
            // particle children.
            EffectManager.Instance.ShowEffect("Upgrade", m_buyBtn.transform.position, Quaternion.identity,
                m_buyBtn.transform);
            AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.UseWeaponSound);
            UMengSDK.Instance.EquipWeapon(data.SelectedWeapon);
        }
        else if (!isSelect)
        {
            //清除前面的
            MainScene.Instance.EnhancementSetting.ClearEnhancementByType(GetCurrentEnhancement.GetEnhancementType());
            //获得强化
            MainScene.Instance.EnhancementSetting.GainEnhancement(GetCurrentEnhancement);

            // Re-read for the same reason as in the purchase branch.
            data = PlayerSave.Instance.GetGameSaveData();
            data.SelectedWeapon = GetCurrentEnhancement.BulletPrefabName;
            PlayerSave.Instance.SetGameData(data);
            SetWeaponEnhancement(GetCurrentEnhancement);
            EffectManager.Instance.ShowEffect("Upgrade", m_buyBtn.transform.position, Quaternion.identity,
                m_buyBtn.transform);
            AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.UseWeaponSound);
            UMengSDK.Instance.EquipWeapon(data.SelectedWeapon);
        }

        // Re-read because either branch may have written the save. Raising MainMenuCount past 1
        // ends the guide branches in OnShow and OnClickRight.
        data = PlayerSave.Instance.GetGameSaveData();
        //新手引导表现
        if (data.MainMenuCount == 1)
        {
            m_guide2.gameObject.TrySetActive(false);
            data.MainMenuCount++;
            PlayerSave.Instance.SetGameData(data);
        }
    }

    //清除特效
    public void ClearAllUpgradeEffect()
    {
        // Walks from the last child to the first so that removing a child, if it detaches at once,
        // does not skip the next one. Only children with a ParticleSystem on themselves are
        // removed.
        for (int i = m_buyBtn.transform.childCount - 1; i >= 0; i--)
        {
            if (m_buyBtn.transform.GetChild(i).GetComponent<ParticleSystem>() != null)
            {
                Factory.Destroy(m_buyBtn.transform.GetChild(i));
            }
        }
    }

    private void OnShootMaskDown(GameObject target, PointerEventData data)
    {
        MainScene.Instance.CurrentPlayer.Fire();
    }

    private void OnShootMaskUp(GameObject target, PointerEventData data)
    {
        Singleton<GameEvent>.Instance.GameEvent_UIOnPlayerEndCharge.Invoke();
        MainScene.Instance.CurrentPlayer.CurrentLauncher.GetClip.Recover();
    }

    private void OnClickLeft()
    {
        // No bounds check here: at index 0, RefreshArrow has already passed false for the left
        // arrow.
        m_currentSelectWeapon--;
        SetWeaponEnhancement(GetCurrentEnhancement);
    }

    private void OnClickRight()
    {
        // Likewise, the right arrow is shown only while the index is below Count - 1.
        m_currentSelectWeapon++;
        SetWeaponEnhancement(GetCurrentEnhancement);
        GameSaveData data = PlayerSave.Instance.GetGameSaveData();
        if (data.MainMenuCount == 1)
        {
            m_guide1.gameObject.TrySetActive(false);
            m_guide2.gameObject.TrySetActive(true);
            // Moving the panel back and making it last sibling draws it above its siblings for
            // guide step two.
            m_descBG.transform.SetParent(m_tran);
            m_descBG.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Example with three weapons: index 0 hides left and shows right, 1 shows both, and 2 hides
    /// right.
    /// </summary>
    private void RefreshArrow()
    {
        m_leftArrow.gameObject.TrySetActive(m_currentSelectWeapon > 0);
        m_rightArrow.gameObject.TrySetActive(m_currentSelectWeapon < m_weaponEnhancement.Count - 1);
    }

    public void ShowKuangBG(bool isShow)
    {
        m_kuangBG.gameObject.TrySetActive(isShow);
    }

    //刷新金钱
    public void RefreshMoney(int money)
    {
        m_moneyText.SetText(money.ToString());
    }

    //创建武器
    public void SetWeaponEnhancement(BulletEnhancement bulletEnhancement)
    {
        //设置图标
        m_icon.sprite = GetWeaponIcon(bulletEnhancement.BulletPrefabName);
        //箭头
        RefreshArrow();
        //描述
        m_descText.SetText(bulletEnhancement.GetDesc());
        //购买按钮
        //是否已使用
        GameSaveData data = PlayerSave.Instance.GetGameSaveData();
        bool hasUsed = data.PossessWeaponEnhancementList.Contains(bulletEnhancement.BulletPrefabName);
        bool isSelect = data.SelectedWeapon == bulletEnhancement.BulletPrefabName;
        m_useText.gameObject.TrySetActive(hasUsed && !isSelect);
        if (m_useText.gameObject.activeSelf)
        {
            m_buyBtn.GetComponent<ButonSpriteChanger>().ChangeButtonSprite("equip");
        }

        m_selectedText.gameObject.TrySetActive(hasUsed && isSelect);
        if (m_selectedText.gameObject.activeSelf)
        {
            m_buyBtn.GetComponent<ButonSpriteChanger>().ChangeButtonSprite("equipped");
        }

        m_buyMoneyText.gameObject.TrySetActive(!hasUsed);
        if (hasUsed)
        {
            //如果已选中
            m_buyBtn.interactable = !isSelect;
        }
        else
        {
            var price = GetWeaponPrice(bulletEnhancement.BulletPrefabName);
            m_buyMoneyText.SetText(price.ToString());
            m_buyBtn.interactable = DepotManager.Instance.Money >= price;
            //买不起
            if (DepotManager.Instance.Money >= price)
            {
                m_buyBtn.GetComponent<ButonSpriteChanger>().ChangeButtonSprite("buy");
            }
            else
            {
                m_buyBtn.GetComponent<ButonSpriteChanger>().ChangeButtonSprite("nomoney");
            }
        }

        // Applied last, so the test player uses whichever weapon is on display, whether or not it
        // is owned.
        bulletEnhancement.ApplyToPlayer(MainScene.Instance.CurrentPlayer);
        //替换发射
        MainScene.Instance.CurrentPlayer.Fire();
        Singleton<GameEvent>.Instance.GameEvent_UIOnPlayerEndCharge.Invoke();
    }

    //获取当前选中的武器价格
    private int GetWeaponPrice(string weaponName)
    {
        foreach (var config in MainScene.Instance.EnhancementSetting.WeaponEnhancementConfig)
        {
            if (config.WeaponName == weaponName)
            {
                return config.Price;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns null when no entry matches, leaving the icon Image without a sprite.
    /// </summary>
    private Sprite GetWeaponIcon(string weaponName)
    {
        foreach (var config in MainScene.Instance.EnhancementSetting.WeaponEnhancementConfig)
        {
            if (config.WeaponName == weaponName)
            {
                return config.Icon;
            }
        }

        return null;
    }
}
