/*
 * Runs the level-complete screen. Show fades it in, pops the banner, labels the coin-collect
 * buttons and then, by language, either opens the Chinese-only "Guonei" panel (gift, rate, share,
 * pause, free video) or shows the ad-collect button. Collecting coins hides the collect buttons,
 * ShowNextLevelButton saves coins and pops in the shop and next-level buttons, and NextLevel
 * advances and fades out. Every popup reuses one "Guonei/Popup" object whose texts and OK listener
 * are rewritten per use. Update drives the gift countdown, follows free-video availability and
 * requests an interstitial after 45 idle seconds. Several public methods are never called inside
 * this class.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WinPage : BaseUI
{
    /// <summary>
    /// These are cached by child name in Start. Transform.Find returns null for a missing child, so
    /// any later use would then throw.
    /// </summary>
    private Transform btn_next_level;
    private Transform btn_shop;
    private Transform btn_collect;
    private Transform btn_collect_ad;
    private Transform banner;

    private TMP_Text text_level_completed;
    /// <summary>
    /// Looked up under Guonei in Start. Update may toggle it every frame.
    /// </summary>
    private GameObject btn_freeCion;
    /// <summary>
    /// Seconds without any touch or key press. Reset on input or once the interstitial is
    /// requested.
    /// </summary>
    float touchTime;
    void Start()
    {
        btn_next_level = this.transform.Find("btn_next_level");
        btn_shop = this.transform.Find("btn_shop");
        btn_collect = this.transform.Find("btn_collect");
        btn_collect_ad = this.transform.Find("btn_collect_ad");
        banner = this.transform.Find("banner");
        text_level_completed = banner.Find("text").GetComponent<TextMeshProUGUI>();

        // The page hides itself only after caching references, and leaves the buttons in the same
        // collect-first state that Show sets.
        gameObject.SetActive(false);
        btn_shop.gameObject.SetActive(false);
        btn_next_level.gameObject.SetActive(false);
        btn_collect.gameObject.SetActive(true);

        // Lets outside events re-run CheckPip so the shop badge can change while the page is up.
        EventManager.StartListening("CheckShopButtonPip", CheckPip);

        btn_freeCion = transform.Find("Guonei/Container/btn_freeCion").gameObject;
    }

    public void Show(int totalItems)
    {
        // Fades in over 0.8 s and restores the collect state. Show never sets btn_collect_ad
        // itself; ShowGuoNeiPage decides that.
        base.FadeInCanvasGroup(0.8f);
        btn_collect.gameObject.SetActive(true);
        btn_next_level.gameObject.SetActive(false);
        btn_shop.gameObject.SetActive(false);

        banner.localScale = Vector2.zero;
        // The banner grows from 0 to 1 over 1 s, and OutBack makes it overshoot slightly before
        // settling.
        banner.DOScale(Vector2.one, 1f).SetEase(Ease.OutBack);
        Debug.Log(totalItems);
        UpdateCollectButton(totalItems);
        CheckPip();

        // Runs last, so its Android and language branches can override the ad-collect and
        // free-coin buttons.
        ShowGuoNeiPage();
    }

    public void ShowNextLevelButton()
    {
        // Persists DataManager.Coin before revealing the navigation buttons.
        Saver.SaveCoin(DataManager.Coin);

        // Scaled to zero before activation so the buttons do not flash at full size. They then pop
        // in over 0.3 s, the shop after 0.2 s and next-level after 0.4 s.
        btn_shop.localScale = Vector2.zero;
        btn_next_level.localScale = Vector2.zero;
        btn_shop.DOScale(Vector2.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btn_next_level.DOScale(Vector2.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);

        btn_shop.gameObject.SetActive(true);
        btn_next_level.gameObject.SetActive(true);
    }

    public void Hide()
    {
        base.FadeOutCanvasGroup(0.3f);
    }

    /// <summary>
    /// Shows the shop badge only if some item is still unowned and the saved coins cover the price.
    /// With 5 of 8 items owned, 300 coins and a price of 250 it shows; with 8 of 8 owned it hides
    /// whatever the coins.
    /// </summary>
    private void CheckPip()
    {
        Dictionary<int, string> items = Saver.GetItem();
        Debug.Log(items.Count);
        Debug.Log(Singleton<Game>.Instance.itemList.Count);
        if(items.Count >= Singleton<Game>.Instance.itemList.Count)
        {
            btn_shop.Find("pip").gameObject.SetActive(false);
        }
        else
        {
            if(Saver.GetCoin() >= DataManager.GetPrice())
            {
                btn_shop.Find("pip").gameObject.SetActive(true);
            }
            else
            {
                btn_shop.Find("pip").gameObject.SetActive(false);
            }
        }        
    }

    /// <summary>
    /// Labels are totalItems+1 and five times that: totalItems 3 gives "x4" and "x20". OnCollect
    /// and OnFinishVideoAD pass 1 and 5 to CollectCoins.
    /// </summary>
    private void UpdateCollectButton(int totalItems)
    {
        btn_collect.Find("Container/text").GetComponent<TextMeshProUGUI>().text = "x" + (totalItems + 1).ToString();
        btn_collect_ad.Find("Container/text").GetComponent<TextMeshProUGUI>().text = "x" + ((totalItems + 1) * 5).ToString();
    }

    /// <summary>
    /// Hides both collect buttons so the reward cannot be taken twice. The next-level and shop
    /// buttons are not revealed here.
    /// </summary>
    public void OnCollect()
    {
        btn_collect.gameObject.SetActive(false);
        btn_collect_ad.gameObject.SetActive(false);
        Singleton<LevelManager>.Instance.CollectCoins(1);

        Singleton<Game>.Instance.LogCollectCoins(1);
    }

    /// <summary>
    /// Only requests a video, through the JavaScript bridge for Chinese or through Game otherwise.
    /// The 5x grant lives in OnFinishVideoAD.
    /// </summary>
    public void OnCollectAD()
    {
        Debug.Log("OnVideoAd");
        if(Singleton<Localization>.Instance.language == Language.Chinese)
        {
            Saver.CallJavaScripts("ShowVideo", "gift");
        }
        else
        {
            Singleton<Game>.Instance.ShowVideoADCoinBonus();
        }
    }

    /// <summary>
    /// Same as OnCollect but with 5, and it logs an ad bonus instead.
    /// </summary>
    public void OnFinishVideoAD()
    {
        btn_collect.gameObject.SetActive(false);
        btn_collect_ad.gameObject.SetActive(false);
        Singleton<LevelManager>.Instance.CollectCoins(5);

        Singleton<Game>.Instance.LogADBonus(5);
    }

    public void NextLevel()
    {
        // Hides the buttons before advancing, then fades the page out over 0.3 s.
        btn_next_level.gameObject.SetActive(false);
        btn_shop.gameObject.SetActive(false);
        Singleton<LevelManager>.Instance.NextLevel();
        Hide();
    }

    private void ShowGuoNeiPage()
    {
        if (Singleton<Localization>.Instance.language == Language.Chinese)
        {
            transform.Find("Guonei").gameObject.SetActive(true);
            // The gift button stays visible until the gift is recorded as claimed by GetGift.
            if(!Saver.GetIsGetGift())
            {
                transform.Find("Guonei/Container/btn_gift").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Guonei/Container/btn_gift").gameObject.SetActive(false);
            }

            // On saved level 1 the gift popup opens by itself.
            if (Saver.GetLevel() == 1)
            {
                OnGift();
            }
            // Chinese builds on other platforms stop here, leaving the rate, share, ad and
            // free-coin buttons as they were.
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }
            // On Android these start hidden. ShowRate, ShowShare, ShowDoubleADBtn and Update's
            // free-video check can show them again.
            transform.Find("Guonei/Container/btn_rate").gameObject.SetActive(false);
            transform.Find("Guonei/Container/btn_share").gameObject.SetActive(false);
            btn_collect_ad.gameObject.SetActive(false);
            btn_freeCion.SetActive(false);
            Saver.CallJavaScripts("SwitchShare");
            // The comment prompt is requested only until CommentCallBack records a comment.
            if (!Saver.GetIsComment())
            {
                Saver.CallJavaScripts("IsShowComment");
            }
            //检查广告是否可用
            Saver.CallJavaScripts("CheckHasAwardAds", "gift");
            Saver.CallJavaScripts("CheckHasAwardAds", "free");
        }
        else
        {
            // For other languages: log the win, call ADExposureBonus, offer the ad-collect button
            // and hide the Chinese panel.
            Singleton<Game>.Instance.LogWin();
            Singleton<Game>.Instance.ADExposureBonus();

            btn_collect_ad.gameObject.SetActive(true);
            transform.Find("Guonei").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// IsShowGift is true while the gift popup is open (set by OnGift, cleared by OnClosePopup).
    /// IsCanGet latches once the countdown ends and is never cleared here.
    /// </summary>
    bool IsShowGift;
    bool IsCanGet;
    void Update()
    {
        // Only English skips this. Any other non-Chinese language still runs the countdown,
        // free-video and idle checks.
        if (Singleton<Localization>.Instance.language == Language.English)
            return;

        if (IsShowGift && !IsCanGet)
        {
            // Once GameTime reaches giftCanGetTime, the OK button is enabled and rewired to
            // GetGift. After that IsCanGet stops this branch from running again.
            if(Singleton<Timer>.Instance.GameTime >= giftCanGetTime)
            {
                IsCanGet = true;
                transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().interactable = true;
                transform.Find("Guonei/Popup/Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
                transform.Find("Guonei/Popup/Mainboard/text").GetComponent<TextMeshProUGUI>().text = "获得500金币！";
                transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
                transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => { GetGift(); });
            }
            else
            {
                // Before that time, every frame shows the remaining difference through
                // Saver.TimeCycle and keeps OK disabled.
                transform.Find("Guonei/Popup/Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "领取倒计时:" + Saver.TimeCycle(giftCanGetTime - Singleton<Timer>.Instance.GameTime);
                transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().interactable = false;
            }
        }

        // While free ads are on, the free-coin button follows video availability every frame,
        // overriding the hide in ShowGuoNeiPage.
        if (Singleton<UI>.Instance.IsShowFreeAd)
        {
            if (Singleton<UI>.Instance.IsVideoAvailable)
            {
                btn_freeCion.SetActive(true);
            }
            else
            {
                btn_freeCion.SetActive(false);
            }
        }

        // Idle timer: 44.9 s of no input followed by a tap resets it to 0; reaching 45 s requests
        // an interstitial and restarts the count.
        if (Input.touchCount <= 0 && !Input.anyKey)
        {
            touchTime += Time.deltaTime;
            if (touchTime >= 45f)
            {
                Saver.CallJavaScripts("ShowInterstitial", "noaction");
                touchTime = 0f;
            }

        }
        else
        {
            touchTime = 0f;
        }
    }

    public void OnRate()
    {
        // Every popup opener rewrites the title, text, label and countdown. RemoveAllListeners
        // clears only runtime-added listeners, so the previous popup's handler does not fire as
        // well.
        Transform p = transform.Find("Guonei/Popup");
        p.gameObject.SetActive(true);
        p.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "五星好评有礼";
        p.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "五星好评即可免费领取500金币哦！";
        p.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "马上评论";
        p.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
        p.Find("Mainboard/btn_ok").GetComponent<Button>().interactable = true;
        p.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
        p.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => { GoToRate(); });
    }

    void GoToRate()
    {
        // Only opens the market and closes the popup. The comment flag is set in CommentCallBack.
        Saver.CallJavaScripts("GotoMarket");

        Debug.Log("-----------rate");
        OnClosePopup();
    }

    public void OnShare()
    {
        Transform p = transform.Find("Guonei/Popup");
        p.gameObject.SetActive(true);
        p.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "每日分享礼包";

        // Only the body text depends on the first-share state; the share action is the same either
        // way.
        if (Saver.GetFirstShare())
        {
            p.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "每日首次分享可免费领取100金币！";
        }
        else
        {
            p.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "每日首次分享奖励已领取！";
        }

        p.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "分享给好友";
        p.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
        p.Find("Mainboard/btn_ok").GetComponent<Button>().interactable = true;
        p.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
        p.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => { GoToShare(); });
    }

    void GoToShare()
    {
        string url = "";
        // With no link set, only the title is shared.
        if (m_gameLink == "")
        {
            url = "《小鸡切水果》";
        }
        else
        {
            url = "《小鸡切水果》!点击链接调转至详情页就可以下载啦~" + m_gameLink;
        }

        Saver.CallJavaScripts("Share", url);
        
        Debug.Log("-----------share  " + url);
        // Records that a share was clicked.
        Saver.SetIsClickShare(1); //记录这天点击了分享
        OnClosePopup();
    }

    /// <summary>
    /// Reloaded each time OnGift runs and compared with Timer.GameTime in Update.
    /// </summary>
    long giftCanGetTime;
    public void OnGift()
    {
        Transform p = transform.Find("Guonei/Popup");
        p.gameObject.SetActive(true);

        // Falls back to a fixed default string. long.Parse throws if the stored value is not
        // numeric.
        giftCanGetTime = long.Parse(PlayerPrefs.GetString("GiftCanGetTime", "1514736000"));
        p.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "新手礼包";
        p.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "领取";
        // If an earlier popup already unlocked the gift, it opens straight into the claimable
        // state. Otherwise Update disables OK and writes the countdown from the next frame.
        if (IsCanGet)
        {
            p.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "获得500金币！";
            p.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
            p.Find("Mainboard/btn_ok").GetComponent<Button>().interactable = true;
            p.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
            p.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => { GetGift(); });
        }
        else
        {
            p.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "第二天可免费领取500金币！";
        }
        // Enables Update's countdown branch.
        IsShowGift = true;
    }
    /// <summary>
    /// Marks the gift as claimed, so ShowGuoNeiPage hides btn_gift on later shows.
    /// </summary>
    void GetGift()
    {
        // Plays the coin_moving effect between the global coin image and the gift button, passing
        // 500.
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, transform.Find("Guonei/Container/btn_gift"), 500);
        Saver.SetIsGetGift(1);
        // The coroutine runs on this page, so deactivating the page stops it.
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(transform.Find("Guonei/Container/btn_gift")));
        OnClosePopup();
    }    

    public void OnClosePopup()
    {
        transform.Find("Guonei/Popup").gameObject.SetActive(false);
        // Clearing IsShowGift stops the countdown whichever popup is being closed.
        IsShowGift = false;
    }

    public void OnClickPause()
    {
        transform.Find("Guonei/PanelPause").gameObject.SetActive(true);
        // Android hides About Us first. ShowBtn_AboutUs can show it again.
        if (Application.platform == RuntimePlatform.Android)
        {
            transform.Find("Guonei/PanelPause/Mainboard/btn_aboutUs").gameObject.SetActive(false);
        }
        Saver.CallJavaScripts("SwitchAboutUs");
    }

    public void OnClickSound(Transform t)
    {
        // The sprite atlas is loaded from Resources on every click.
        var atlas = Resources.Load<UnityEngine.U2D.SpriteAtlas>(Consts.Path_Atlas + "BaseUI");
        // The toggle tests for exactly 1.0, so any other volume, say 0.5, counts as off and
        // switches sound on. Effect and background volume always change together and are saved.
        if (Singleton<Sound>.Instance.EffectVolume == 1.0f)
        {
            t.GetComponent<Image>().sprite = atlas.GetSprite("button_grey");
            t.Find("image").GetComponent<Image>().sprite = atlas.GetSprite("sound_off");
            Singleton<Sound>.Instance.EffectVolume = 0.0f;
            Singleton<Sound>.Instance.BgVolume = 0.0f;
            Saver.SaveSoundState(false);
        }
        else
        {
            t.GetComponent<Image>().sprite = atlas.GetSprite("button_blue");
            t.Find("image").GetComponent<Image>().sprite = atlas.GetSprite("sound_on");
            Singleton<Sound>.Instance.EffectVolume = 1.0f;
            Singleton<Sound>.Instance.BgVolume = 1.0f;
            Saver.SaveSoundState(true);
        }
    }

    public void OnClickSettingClose()
    {
        transform.Find("Guonei/PanelPause").gameObject.SetActive(false);
    }

    public void OnClickAboutUs()
    {
        // Requests the version, which SetVersion writes into the panel text.
        Saver.CallJavaScripts("GetVersionName");
        transform.Find("Guonei/PanelAboutUs").gameObject.SetActive(true);
    }

    public void OnClickAboutUsClose()
    {
        transform.Find("Guonei/PanelAboutUs").gameObject.SetActive(false);
    }

    public void SkipQQChat()
    {
        Debug.Log("------------SkipQQChat");
        Saver.CallJavaScripts("SkipQQChat");
    }

    public void OnClickFreeVideo()
    {
        Transform p = transform.Find("Guonei/Popup");
        p.gameObject.SetActive(true);
        p.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "免费金币";
        p.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "观看一段视频免费领取100金币！";
        p.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "立即观看";
        p.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
        p.Find("Mainboard/btn_ok").GetComponent<Button>().interactable = true;
        p.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
        p.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(() => { ShowVideo(); });
    }

    public void ShowVideo()
    {
        // Tags the free ad as coming from the win page before requesting the "free" video.
        Singleton<UI>.Instance.freeAdName = FreeAdName.Win;
        Saver.CallJavaScripts("ShowVideo", "free");
        OnClosePopup();
    }

    public void ShowRate()
    {
        transform.Find("Guonei/Container/btn_rate").gameObject.SetActive(true);
    }

    public void ShowShare()
    {
        Saver.CallJavaScripts("GetGameLink");
        transform.Find("Guonei/Container/btn_share").gameObject.SetActive(true);
    }

    /// <summary>
    /// Stays empty until SetGameLink is called, so GoToShare sends just the title until then.
    /// </summary>
    string m_gameLink = "";
    public void SetGameLink(string s)
    {
        m_gameLink = s;
    }

    public void ShowBtn_AboutUs()
    {
        transform.Find("Guonei/PanelPause/Mainboard/btn_aboutUs").gameObject.SetActive(true);
    }

    public void SetVersion(string version)
    {
        transform.Find("Guonei/PanelAboutUs/Mainboard/txt_version").GetComponent<TextMeshProUGUI>().text = "版本号:" + version;
    }

    public void CommentCallBack()
    {
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, transform.Find("Guonei/Container/btn_rate"), 500);
        // Once set, ShowGuoNeiPage stops requesting the comment prompt.
        Saver.SetIsComment(1);
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(transform.Find("Guonei/Container/btn_rate")));
    }

    public void ShareCallBack()
    {        
        // Only plays the effect, passing 100. It changes no flag or button.
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, transform.Find("Guonei/Container/btn_share"), 100);
    }

    public void ShowDoubleADBtn()
    {
        Debug.Log("--------------------ShowDoubleADBtn");
        // Either method can override what ShowGuoNeiPage chose for this button.
        btn_collect_ad.gameObject.SetActive(true);
    }

    public void CloseDoubleADBtn()
    {
        btn_collect_ad.gameObject.SetActive(false);
    }

    public void WinVideoCallBack()
    {
        // Plays the effect from the free-coin button, passing 100, then runs the close effect on
        // that button.
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, btn_freeCion.transform, 100);
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(btn_freeCion.transform));
    }
}
