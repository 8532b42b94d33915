/*
 * Runs the end-of-stage result panel: a staged DOTween intro counts up the money earned from the
 * player's EXP, then reveals a bonus button tied to a rewarded ad and the next-stage and back
 * buttons. UpdateInfo stores the money amount and decides which buttons and multiplier label show,
 * OnShow starts the intro, and RefreshMoneyBonus credits the extra money once the multiplier is
 * known. m_money is shared by the count-up animation and the bonus payout.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡结算Panel
/// </summary>
public class StageClearArea : PanelAreaBase
{
    TextMeshProUGUI m_scoreText;
    TextMeshProUGUI m_highestScoreText;
    TextMeshProUGUI m_moneyText;

    Button m_okBtn;
    Button m_backBtn;
    Button m_btnBonus;
    Transform m_btnContent;
    Transform m_bg;
    Transform m_coinSparkle;

    Image m_titleImage;

    /// <summary>
    /// Set by UpdateInfo, which should run before the panel shows so m_money is ready for the
    /// count-up.
    /// </summary>
    bool m_isPlayerDie;
    int m_money;

    protected override void Init(Transform tran)
    {
        m_bg = tran.Find("bg");
        
        m_scoreText = tran.Find("bg/score").GetComponent<TextMeshProUGUI>();
        m_highestScoreText = tran.Find("bg/highestScore").GetComponent<TextMeshProUGUI>();
        m_moneyText = tran.Find("bg/money").GetComponent<TextMeshProUGUI>();

        m_titleImage = tran.Find("bg/titleImage").GetComponent<Image>();

        m_coinSparkle = tran.Find("bg/coinSparkle");

        m_btnContent = tran.Find("btnContent");
        m_okBtn = m_btnContent.Find("btnOK").GetComponent<Button>();
        m_backBtn = m_btnContent.Find("btnBack").GetComponent<Button>();
        m_btnBonus = m_bg.Find("btnBonus").GetComponent<Button>();
    }

    protected override void InitEvent()
    {
        m_okBtn.onClick.AddListener(OnClickOK);
        m_backBtn.onClick.AddListener(OnClickCancel);
        m_btnBonus.onClick.AddListener(OnClickBtnBonus);
    }

    protected override void OnShow()
    {
        base.OnShow();
        AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.ClearAppear);
        // Lowers the battle music while the panel is open; only the OK path restores it.
        AudioManager.Instance.DuckBattleMusic(0.16f, 0.5f);
        PlayeAnim();
    }

    void OnClickCancel()
    {
        MainScene.Instance.IsForbidInput = false;
        MainScene.Instance.InitGame();
    }

    void OnClickOK()
    {
        AudioManager.Instance.RestoreDuckingBattleMusic(0.5f);
        MainScene.Instance.IsForbidInput = false;
        MainScene.Instance.StartNextStage();       
    }

    void OnClickBtnBonus()
    {
        // With no current player the ad offers a triple multiplier, otherwise double, matching the
        // "times3"/"times2" labels UpdateInfo shows.
        var times = MainScene.Instance.CurrentPlayer == null ? 3 : 2;
        HippoSDK.Instance.ShowAd(HippoSDK.ERewardType.MoneyTimes, times);
    }

    public void UpdateInfo(Player player,bool isPlayerDie)
    {
        m_isPlayerDie = isPlayerDie;

        // Truncates toward zero; for example, an EXP of 250 with a factor of 0.4 gives 100.
        m_money = (int)(player.GetEXPContainer.EXP * CommonValue.Score2MoneyFactor);

        // After a death only the back button remains, so the next stage cannot be started.
        ExtendFunc.TrySetActive(m_okBtn.gameObject, !isPlayerDie);
        ExtendFunc.TrySetActive(m_btnBonus.gameObject, true);
        if (isPlayerDie)
        {
            ExtendFunc.TrySetActive(m_btnBonus.transform.Find("times3").gameObject, true);
            ExtendFunc.TrySetActive(m_btnBonus.transform.Find("times2").gameObject, false);
        }
        else
        {
            ExtendFunc.TrySetActive(m_btnBonus.transform.Find("times3").gameObject, false);
            ExtendFunc.TrySetActive(m_btnBonus.transform.Find("times2").gameObject, true);
        }

        // The bonus button and its animators run only if an ad is already loaded when this is
        // called.
        m_btnBonus.interactable = HippoSDK.Instance.IsAdLoaded;
        var anims = m_btnBonus.GetComponentsInChildren<Animator>();
        foreach (var ani in anims)
        {
            ani.enabled = HippoSDK.Instance.IsAdLoaded;
        }
    }

    /// <summary>
    /// 更新翻倍后的钱
    /// </summary>
    /// <param name="times"></param>
    public void RefreshMoneyBonus(int times)
    {
        MainScene.Instance.StartCoroutine(Co_DelayRefreshMoneyBonus(times));
    }

    IEnumerator Co_DelayRefreshMoneyBonus(int times)
    {
        yield return new WaitForSeconds(0.1f);
        ExtendFunc.TrySetActive(m_coinSparkle.gameObject, false);
        // Hiding the bonus button stops the multiplier from being claimed twice.
        ExtendFunc.TrySetActive(m_btnBonus.gameObject, false);        
        // Only the extra (times - 1) share is added while the label shows the full total; for
        // example, m_money 100 with times 3 adds 200 and displays 300.
        Logger.LoggerStr.AppendLine(((times - 1) * m_money).ToString());
        Singleton<DepotManager>.Instance.AddMoney((times - 1) * m_money);
        AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.MoneySparkle);
        m_moneyText.SetText((times * m_money).ToString());
        Logger.LoggerStr.AppendLine(m_moneyText.text);
        // Turning the sparkle off and back on restarts it for the new total.
        ExtendFunc.TrySetActive(m_coinSparkle.gameObject, true);
    }

    void PlayeAnim()
    {
        // Everything but the background is hidden so the later steps can reveal each part in turn.
        ExtendFunc.TrySetActive(m_btnContent.gameObject, false);
        ExtendFunc.TrySetActive(m_titleImage.gameObject, false);
        ExtendFunc.TrySetActive(m_moneyText.gameObject, false);
        ExtendFunc.TrySetActive(m_coinSparkle.gameObject, false);
        ExtendFunc.TrySetActive(m_btnBonus.gameObject, false);
        float time = 1f;
        m_bg.localScale = Vector3.zero;
        Sequence seq = DOTween.Sequence();
        seq.Append(m_bg.DOScale(1f, time));
        // Four full turns (1440 degrees) in one second; FastBeyond360 keeps the rotation past 360
        // instead of reducing it to zero.
        seq.Join(m_bg.DOLocalRotate(new Vector3(0, 0, 360 * 4), time, RotateMode.FastBeyond360));
        // The timeline continues in OnAnim1End once the background has settled.
        seq.AppendCallback(OnAnim1End);
    }

    void OnAnim1End()
    {
        float time = 1f;
        ExtendFunc.TrySetActive(m_titleImage.gameObject, true);
        // The title starts at 1.5 times size and bounces down to normal over one second.
        m_titleImage.transform.localScale = Vector3.one * 1.5f;
        Sequence seq = DOTween.Sequence();
        seq.Append(m_titleImage.transform.DOScale(1f, time).SetEase(Ease.OutBounce));
        seq.AppendCallback(() => {
            ExtendFunc.TrySetActive(m_moneyText.gameObject, true);
            m_moneyText.SetText("0");
            m_moneyText.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
            AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.MoneyAdding);
            }
        );
        int money = 0;
        // Tweens the captured local from 0 to m_money over two seconds and writes the value to the
        // label on every update.
        seq.Append(DOTween.To(() => money, (x) => money = x, m_money, 2f * time).OnUpdate(()=> OnMoneyTweening(money)));
        seq.AppendCallback(()=> { 
            ExtendFunc.TrySetActive(m_coinSparkle.gameObject, true); 
        });
        seq.AppendCallback(()=> 
        {
            AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.MoneySparkle);
        });

        // Icons are shrunk now, while still hidden, so they can bounce up to full size when the
        // buttons appear.
        m_backBtn.transform.Find("icon").transform.localScale = Vector3.one * 0.5f;
        m_okBtn.transform.Find("icon").transform.localScale = Vector3.one * 0.5f;
        // A one-second pause after the sparkle, before the buttons show; the whole intro lasts
        // about six seconds.
        seq.AppendInterval(time);
        seq.AppendCallback(()=> {
            AudioManager.Instance.PlaySound(MainScene.Instance.BuyUpgradeAudioSetting.BtnAppear);
            ExtendFunc.TrySetActive(m_btnBonus.gameObject, true);
        });
        seq.AppendCallback(()=> {
            ExtendFunc.TrySetActive(m_btnContent.gameObject, true);        
        });
        seq.Append(m_backBtn.transform.Find("icon").DOScale(1f, time).SetEase(Ease.OutBounce));
        // Join makes both icons grow together instead of one after the other.
        seq.Join(m_okBtn.transform.Find("icon").DOScale(1f, time).SetEase(Ease.OutBounce));
    }

    void OnMoneyTweening(int money)
    {
        m_moneyText.SetText(money.ToString());
    }
}
