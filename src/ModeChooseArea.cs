/*
 * Runs the main-menu screen: mode buttons that start a story or survival run, mall and weapon
 * entry points, money and best-score labels, and an embedded ModeShopArea built from the shopBG
 * child. Each time the menu is shown, the saved MainMenuCount picks one of three tutorial steps or
 * the finished state. ProgressArea.OnShow moves that count from 0 to 1. Both ways of starting a
 * game set Difficulty and raise a GameEvent before MainScene.StartGame. Survival first plays a
 * one-second transition in a coroutine hosted by MainScene.
 */
#pragma warning disable 109
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#pragma warning restore 109


public class ModeChooseArea : PanelAreaBase
{
    private Button m_storyBtn, m_endlessBtn, m_continueBtn, m_mallBtn, m_weaponBtn;

    private TMPro.TextMeshProUGUI m_storyText, m_continueText, m_suivivalText, m_highestScoreText, m_moneyText;

    private Transform m_weaponGesture;

    private Transform m_guide1Mask, m_guide2Mask, m_guide3Mask;

    private Button m_guide2MaskContent;

    private Transform m_catHand;

    private ModeShopArea m_shopArea;

    protected override void Init(Transform tran)
    {
        m_storyBtn = tran.Find("btnContent/storyBtn").GetComponent<Button>();
        m_endlessBtn = tran.Find("btnContent/survivalBtn").GetComponent<Button>();
        m_continueBtn = tran.Find("btnContent/continueBtn").GetComponent<Button>();
        m_mallBtn = tran.Find("btnContent/mallBtn").GetComponent<Button>();
        m_weaponBtn = tran.Find("btnWeapon").GetComponent<Button>();

        m_storyText = m_storyBtn.transform.Find("text").GetComponent<TMPro.TextMeshProUGUI>();

        m_continueText = m_continueBtn.transform.Find("text").GetComponent<TMPro.TextMeshProUGUI>();

        m_suivivalText = m_endlessBtn.transform.Find("text").GetComponent<TMPro.TextMeshProUGUI>();

        m_highestScoreText = tran.Find("highest/score").GetComponent<TMPro.TextMeshProUGUI>();

        m_moneyText = tran.transform.Find("money/text").GetComponent<TMPro.TextMeshProUGUI>();

        m_shopArea = new ModeShopArea();
        // The shop panel is a child of this area and is set up here, so its Tran is ready for the
        // sibling reordering the guide does.
        m_shopArea.Init(tran.Find("shopBG"));

        m_weaponGesture = tran.Find("weaponGesture");

        m_catHand = tran.Find("zhuazi");
        
        m_guide1Mask = tran.Find("guide1mask");
        
        m_guide2Mask = tran.Find("guide2mask");
        m_guide2MaskContent = m_guide2Mask.transform.Find("content").gameObject.GetComponent<Button>() ;
        
        m_guide3Mask = tran.Find("shopBG/desc/guide3mask");
    }

    protected override void InitEvent()
    {
        m_storyBtn.onClick.AddListener(OnClickStory);
        m_endlessBtn.onClick.AddListener(OnClickEndless);
        m_continueBtn.onClick.AddListener(OnClickContinue);
        m_mallBtn.onClick.AddListener(OnClickMall);
        m_weaponBtn.onClick.AddListener(OnClickWeapon);
        m_guide2MaskContent.onClick.AddListener(OnClickWeapon);

        // A downward gesture on the weapon gesture area, the weapon button or either guide-2
        // object opens weapons, the same as a click.
        UGUIGesture.Get(m_weaponGesture, Vector2.down, 150f).EventOnSuccess.AddListener(OnGestureSuccess);
        UGUIGesture.Get(m_weaponBtn.transform, Vector2.down, 150f).EventOnSuccess.AddListener(OnGestureSuccess);
        UGUIGesture.Get(m_guide2Mask, Vector2.down, 150f).EventOnSuccess.AddListener(OnGestureSuccess);
        UGUIGesture.Get(m_guide2MaskContent.transform, Vector2.down, 150f).EventOnSuccess.AddListener(OnGestureSuccess);
    }

    private void OnGestureSuccess(GameObject go)
    {
        OnClickWeapon();
    }

    protected override void OnShow()
    {
        base.OnShow();

        AudioManager.Instance.PlayMusic(0);

        // Stays on while the menu is showing; OnHide turns it off again.
        MainScene.Instance.PaopaoCamera.gameObject.TrySetActive(true);

        // The shop opens on its default tab, so Buy reflects the current money.
        m_shopArea.SetDescDamage();

        GameSaveData gameSaveData = Singleton<PlayerSave>.Instance.GetGameSaveData();
        int mainMenuCount = gameSaveData.MainMenuCount;
        // Picks the tutorial step by menu visit count: 0 shows guide1 and the cat hand, 1 shows
        // guide2, 2 shows guide3 and raises the shop, and any other value ends the guide.
        if (mainMenuCount == 0)
        {
            m_catHand.gameObject.TrySetActive(true);
            
            m_guide1Mask.gameObject.TrySetActive(true);
            m_guide2Mask.gameObject.TrySetActive(false);
            m_guide3Mask.gameObject.TrySetActive(false);
        }
        else if (mainMenuCount == 1)
        {
            m_catHand.gameObject.TrySetActive(false);
            
            m_guide1Mask.gameObject.TrySetActive(false);
            m_guide2Mask.gameObject.TrySetActive(true);
            m_guide3Mask.gameObject.TrySetActive(false);
        }
        else if (mainMenuCount == 2)
        {
            m_catHand.gameObject.TrySetActive(false);
            
            m_guide1Mask.gameObject.TrySetActive(false);
            m_guide2Mask.gameObject.TrySetActive(false);
            m_guide3Mask.gameObject.TrySetActive(true);
            
            // Moving the shop to the last sibling makes UGUI draw it over the rest of the menu, so
            // guide3 inside it can be seen; OnGuideUpgradeOver puts it back at index 5.
            this.m_shopArea.Tran.SetAsLastSibling();
        }
        else
        {
            OverGuide();
        }
    }

    private void OverGuide()
    {
        m_catHand.gameObject.TrySetActive(true);
        
        m_guide1Mask.gameObject.TrySetActive(false);
        m_guide2Mask.gameObject.TrySetActive(false);
        m_guide3Mask.gameObject.TrySetActive(false);
    }

    protected override void OnHide()
    {
        base.OnHide();

        MainScene.Instance.PaopaoCamera.gameObject.TrySetActive(false);

        // Upgrade effects started in the shop are cleared whenever the menu is left.
        this.m_shopArea.ClearAllUpgradeEffects();
    }

    private void OnClickStory()
    {
        // Story mode starts from stage 0 and otherwise follows the continue path.
        MainScene.Instance.StageIndex = 0;

        OnClickContinue();
    }

    private void OnClickEndless()
    {
        float preLoadDuration = 1f;

        // The transition objects are looked up on every click, then shown and played; the callback
        // hides them again once the delay ends.
        Animator zhuanchang = m_tran.Find("zhuanchang").GetComponent<Animator>();
        zhuanchang.gameObject.TrySetActive(true);
        zhuanchang.Play("zhuanchang");

        Animator zhuanchangMask = m_tran.Find("zhuanchangMask").GetComponent<Animator>();
        zhuanchangMask.gameObject.TrySetActive(true);
        zhuanchangMask.Play("zhuanchangmask");

        AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.StartGameSound);


        // The coroutine runs on MainScene, and the mode settings are applied only after the delay.
        MainScene.Instance.StartCoroutine(Co_DelayStartGame(preLoadDuration, () =>
        {
            zhuanchang.gameObject.TrySetActive(false);

            zhuanchangMask.gameObject.TrySetActive(false);
        }));
    }

    /// <summary>
    /// Waits, runs the callback, then sets survival mode at difficulty 0 with the saved stage count
    /// and starts the game; a null callback is skipped.
    /// </summary>
    private IEnumerator Co_DelayStartGame(float duration, UnityEngine.Events.UnityAction callback)
    {
        yield return new WaitForSeconds(duration);

        if (callback != null)
        {
            callback.Invoke();
        }

        Singleton<Difficulty>.Instance.GameDifficulty = 0;
        Singleton<Difficulty>.Instance.IsSurvivalMode = true;
        Singleton<Difficulty>.Instance.GameStages = Singleton<PlayerSave>.Instance.GetGameSaveData().GameStages;
        Singleton<GameEvent>.Instance.GameEvent_UIClickSurvivalBtn.Invoke();
        MainScene.Instance.SetModeStartTime();
        MainScene.Instance.StartGame();
    }

    private void OnClickContinue()
    {
        // Difficulty comes from the save, unlike survival, which always uses 0.
        Singleton<Difficulty>.Instance.GameDifficulty = Singleton<PlayerSave>.Instance.GetGameSaveData().Difficulty;
        Singleton<Difficulty>.Instance.IsSurvivalMode = false;
        Singleton<GameEvent>.Instance.GameEvent_UIClickStoryBtn.Invoke();
        MainScene.Instance.SetModeStartTime();
        MainScene.Instance.StartGame();
    }

    private void OnClickMall()
    {
        Singleton<GameEvent>.Instance.GameEvent_Mall_Open.Invoke();
    }

    private void OnClickWeapon()
    {
        Singleton<GameEvent>.Instance.GameEvent_Weapon_Open.Invoke();
    }

    public void RefreshBtnText()
    {
        int savedStages = Singleton<PlayerSave>.Instance.GetGameSaveData().GameStages;
        // 0 saved stages reads "New Journey"; otherwise the next stage is shown, so 2 saved stages
        // gives "Continue: Stage 3", or "Bonus" while in a bonus stage.
        string str = savedStages == 0
            ? "New Journey"
            : "Continue: Stage " + (
                MainScene.Instance.StageProgress.IsInBonusStage ? "Bonus" : (savedStages + 1).ToString());

        m_continueText.SetText(str);
        // Both texts get the same string, and the continue button is then hidden.
        m_suivivalText.SetText(str);

        m_continueBtn.gameObject.TrySetActive(false);
        
        m_highestScoreText.SetText(Singleton<PlayerSave>.Instance.GetGameSaveData().HighestScore.ToString());
    }

    public void RefreshMoney(int money)
    {
        m_moneyText.SetText(money.ToString());
    }

    public void OnGuideUpgradeOver()
    {
        // Undoes the raise made for guide step 2 and shows the finished-guide state.
        m_shopArea.Tran.SetSiblingIndex(5);
        OverGuide();
    }
}
