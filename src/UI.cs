/*
 * Singleton that holds the pages and routes string events to them through EventHandler. Outside
 * English it shows a logo, then runs per-second InvokeRepeating timers: a video cooldown whose
 * setter flips IsVideoAvailable, and a banner cycle that alternates shown and hidden periods. The
 * JavaScript side receives calls through Saver.CallJavaScripts and answers with ES_ events.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Saver;

public class UI : Singleton<UI>
{
    public Image mask;
    public Image progressBar;
    public TMP_Text progressText;
    public TMP_Text currentLevelText;
    public TMP_Text nextLevelText;
    public WinPage winPage;
    public InGamePage inGamePage;
    public StartPage startPage;
    public GlobalPage globalPage;
    public ShopPage shopPage;


    /// <summary>
    /// Set before a "free" video is shown, so ES_VideoAdBack knows which page receives the reward.
    /// </summary>
    public FreeAdName freeAdName;
    /// <summary>
    /// Set by ES_HasVideoAd and ES_NoFreeAds with "free"; ShopPage.Update reads it.
    /// </summary>
    public bool IsShowFreeAd;

    private long m_CountDown;
    public long CountDown 
    {
        get 
        {
            return m_CountDown;
        }
        set 
        {
            m_CountDown = value;

            // At zero or below, the video becomes available and the per-second countdown stops.
            if (m_CountDown <= 0) 
            {
                IsVideoAvailable = true;
                CancelInvoke("StarVideoCountDown");
            }
        }
    }
    /// <summary>
    /// The first countdown tick fires at once from 0 and goes to -1, so a video counts as available
    /// right after the logo.
    /// </summary>
    public bool IsVideoAvailable;

    private bool IsShowBanner;


    private void Start()
    {
       
        // In English the logo, banner cycle and video countdown are never started.
        if (Singleton<Localization>.Instance.language == Language.English)
        {
            return;
        }
        StartCoroutine(ShowLogo());
    }

    IEnumerator ShowLogo()
    {
        transform.Find("LOGO").gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        transform.Find("LOGO").gameObject.SetActive(false);

        yield return new WaitForSeconds(1);
        InvokeRepeating("StarVideoCountDown", 0, 1);
        Saver.CallJavaScripts("ShowBanner", "main");
        // The banner is shown, then StarBanner counts showTime down once a second.
        showTime = 25;
        InvokeRepeating("StarBanner", 0, 1f);
    }

    public void Init()
    {
        globalPage.Init();
        shopPage.Init();
    }

    public void StartGame()
    {
        Game.Instance.LogStart();
        LevelManager.Instance.InitLevel();
        startPage.Hide();
    }

    public void GameOver()
    {
        mask.DOFade(1, 0.5f);
    }

    public void OpenShop()
    {
        shopPage.Show();
    }

    public void CloseShop()
    {
        shopPage.Hide();
    }

    public void EventHandler(string eventID,EvtArgs e=null)
    {
        switch (eventID)
        {
            case "E_UpdateProgress":
                // Example: 3 of 12 items sets the fill to 0.25 and the text to "3/12".
                progressBar.fillAmount = e.CurrentItems * 1.0f / e.TotalItems;
                progressText.text = e.CurrentItems.ToString() + "/" + e.TotalItems.ToString();
                break;
            case "E_UpdateLevel":
                currentLevelText.text = Singleton<Localization>.Instance.Llevel + " " + e.Level.ToString();
                // The layout group is turned off and on again to rebuild the row around the new
                // text width.
                currentLevelText.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                currentLevelText.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                nextLevelText.text = (e.Level+1).ToString();
                break;
            case "E_LevelClear":
                inGamePage.Hide();
                break;
            case "E_OnWinPage":
                winPage.Show(e.TotalItems);
                break;
            case "E_WinPageEndCollectCoin":
                // English shows an interstitial on levels above 5 that divide by 3 (6, 9, 12);
                // other languages show one on every even level through JavaScript. Both then show
                // the next-level button.
                if (Singleton<Localization>.Instance.language == Language.English)
                {
                    if (DataManager.Level > 5 && (DataManager.Level) % 3 == 0)
                    {
                        Game.Instance.ShowInterstitialAD();
                    }
                }
                else 
                {
                    if ((DataManager.Level) % 2 == 0)
                    {
                        Saver.CallJavaScripts("ShowInterstitial", "end");
                    }
                }
               
                winPage.ShowNextLevelButton();
                break;
            case "E_WinPageEndCollectCoinNoAD":
                winPage.ShowNextLevelButton();
                break;
            case "E_OnInGamePage":
                inGamePage.Show();
                break;
            case "E_CollectCoin":
                globalPage.UpdateCoin(e.CoinValue);
                globalPage.ShowFloatingCoin(e.CoinPosition,this.GetComponent<Canvas>(), e.CoinValue);
                break;
            case "E_OnFinishVideoCoinBonus":
                winPage.OnFinishVideoAD();
                break;
            case "E_OnFinishVideoFreeCoin":
                shopPage.OnFinishVideoAD();
                break;
            case "E_UpdateGolbalCoin":
                globalPage.UpdateCoin();
                break;
            case "ES_GameLinkBack":
                winPage.SetGameLink(e.date);
                break;
            case "ES_ShowComment":
                winPage.ShowRate();
                break;
            case "ES_OpenShare":
                winPage.ShowShare();
                break;   
            case "ES_OpenAboutUs":
                winPage.ShowBtn_AboutUs();
                break;
            case "ES_CommentBack":
                winPage.CommentCallBack();
                break;
            case "ES_ShareBack":
                winPage.ShareCallBack();
                break;
            case "ES_VersionName":
                winPage.SetVersion(e.date);
                break;
            case "ES_HasVideoAd":
                // "gift" belongs to the win page's double-reward button, "free" to the free-coin
                // flag.
                if (e.date == "gift") 
                {
                    winPage.ShowDoubleADBtn();
                }else if (e.date == "free")
                {
                    IsShowFreeAd = true;
                }
                break;
            case "ES_NoFreeAds":
                if (e.date == "gift")
                {
                    winPage.CloseDoubleADBtn();
                }
                else if (e.date == "free")
                {
                    IsShowFreeAd = false;
                }
                break;
            case "ES_VideoAdBack":
                if (e.date == "gift")
                {
                    winPage.OnFinishVideoAD();
                }
                else if (e.date == "free")
                {
                    switch (freeAdName)
                    {
                        case FreeAdName.Win:
                            winPage.WinVideoCallBack();
                            break;
                        case FreeAdName.Shop:
                            shopPage.OnFinishVideoAD();
                            break;
                        case FreeAdName.Gameing:
                            inGamePage.ShopAdCallBack();
                            break;
                        default:
                            break;
                    }

                    // After a free reward, the cooldown restarts.
                    StartCoroutine(StartCountDown());
                }
                break;
        }
    }

    public void StarVideoCountDown()
    {
        CountDown--;
    }

    /// <summary>
    /// CountDown is set to 58 before IsVideoAvailable is cleared, and the setter does not flip at
    /// 58. The first tick fires at once, taking it to 57.
    /// </summary>
    private IEnumerator StartCountDown()
    {
        yield return new WaitForSeconds(2);
        CountDown = 58;
        IsVideoAvailable = false;
        InvokeRepeating("StarVideoCountDown", 0, 1);
    }

    /// <summary>
    /// Waits 1.3 seconds, shrinks t over 0.4 seconds, then deactivates it once the tween has had
    /// time to finish.
    /// </summary>
    public IEnumerator CloseBtnEffect(Transform t)
    {
        yield return new WaitForSeconds(1.3f);
        t.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.4f);
        t.gameObject.SetActive(false);
    }
    private int showTime = 25;
    private int withTime = 5;
    /// <summary>
    /// The first tick fires at once, so from 25 the banner stays up about 24 seconds before it
    /// closes and a hidden period of about 4 seconds begins.
    /// </summary>
    private void StarBanner()
    {
        showTime--;

        if (showTime <= 0)
        {
            Saver.CallJavaScripts("CloseBanner");
            withTime = 5;
            InvokeRepeating("WithBanner", 0, 1f);
            CancelInvoke("StarBanner");
        }
    }

    private void WithBanner()
    {
        withTime--;

        if(withTime <= 0)
        {
            Saver.CallJavaScripts("ShowBanner", "main");
            showTime = 25;
            InvokeRepeating("StarBanner", 0, 1f);
            CancelInvoke("WithBanner");
        }
    }

    int closeBannerCount;
    /// <summary>
    /// The first close hides the banner for about 60 seconds and the second for about 120; from the
    /// third close on it is closed and both timers stop.
    /// </summary>
    public void PlayerCloseBanner()
    {
        closeBannerCount++;
        switch (closeBannerCount)
        {
            case 1:
                withTime = 60;
                CancelInvoke("StarBanner");
                InvokeRepeating("WithBanner", 0, 1f);
                break;
            case 2:
                withTime = 120;
                CancelInvoke("StarBanner");
                InvokeRepeating("WithBanner", 0, 1f);
                break;

            default:
                Saver.CallJavaScripts("CloseBanner");
                CancelInvoke("StarBanner");
                CancelInvoke("WithBanner");
                break;
        }
    }
}
