/*
 * Drive the game end to end through the host with command strings, including "send Game" messages
 * that play the phone's native side, then check widgets, saved values and the captured log. Each
 * test calls Start for a fresh run on its own prefs file, so coins and flags begin empty unless
 * set first. The Chinese win page's extras (gift, free video, rating, sharing and settings) are
 * reached through the path constants, and each native call is checked as a line in the log.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 9 to 17, each run from the start as a player or the phone's native side would.</summary>
public class ExtraJobTests : Play
{
    const string G = "UI/WinPage/Guonei/", C = G + "Container/", P = G + "Popup/Mainboard/";
    static bool Can(string path) => Object(path).GetComponent<Button>().interactable;

    /// <summary>
    /// Reads the coin label rather than the save, so it shows what the player sees; int.Parse
    /// throws if the label is not a plain whole number.
    /// </summary>
    static int Coins => int.Parse(Text("UI/GlobalPage/Coin/text"));

    [Fact]
    public void NativeAnswersDriveTheWinPageRewardsAndBanner()
    {
        Start("Chinese", android: true);
        const string show = "native: ShowBanner(main)";
        // Count searches the whole log, so the totals are cumulative: each native close and wait
        // adds one ShowBanner, while the game asks for CloseBanner only once across all three
        // rounds.
        Do("wait 4", "send Game CloseBannerEvent", "wait 58");
        Assert.Equal(1, Count(show));
        Do("wait 3", "send Game CloseBannerEvent", "wait 118");
        Assert.Equal(2, Count(show));
        Do("wait 3", "send Game CloseBannerEvent", "wait 200");
        Assert.Equal(3, Count(show));
        Assert.Equal(1, Count("native: CloseBanner()"));

        Win();
        Do("click " + P + "btn_close", "send Game HasVideo gift");
        Assert.True(Shown("UI/WinPage/btn_collect_ad"));
        Do("send Game NoAwardAds gift", "send Game HasVideo free", "wait 0.1");
        Assert.False(Shown("UI/WinPage/btn_collect_ad"));
        // The coins come from the native VideoBack answer, not from ok. The button is still off 57
        // seconds after VideoBack (3 + 54) and is back by 60.
        Do("click " + C + "btn_freeCion", "click " + P + "btn_ok", "send Game VideoBack free", "wait 3");
        Assert.Contains("native: ShowVideo(free)", Log);
        Assert.Equal(100, Coins);
        Assert.False(Shown(C + "btn_freeCion"));
        Do("wait 54");
        Assert.False(Shown(C + "btn_freeCion"));
        Do("wait 3");
        Assert.True(Shown(C + "btn_freeCion"));

        Do("send Game ShowComment");
        Assert.True(Shown(C + "btn_rate"));
        // 600 is the 100 from the free video plus 500 for the rating; the rate button hides once
        // the flag is saved.
        Do("send Game CommentBack", "wait 2");
        Assert.Equal(600, Saver.GetCoin());
        Assert.True(Saver.GetIsComment());
        Assert.False(Shown(C + "btn_rate"));

        // The link from GameLinkBack arrives before the share is confirmed, and it must appear
        // after a tilde at the end of the Share argument.
        Do("send Game OpenShare", "send Game GameLinkBack http://s", "click " + C + "btn_share", "click " + P + "btn_ok");
        Assert.Contains("native: GetGameLink()", Log);
        Assert.Matches(@"native: Share\(.+~http://s\)", Log);

        Do("click " + C + "btn_setting");
        Assert.False(Shown(G + "PanelPause/Mainboard/btn_aboutUs"));
        // The About Us button appears only after OpenAboutUs; the VersionName answer fills the
        // version label, and TimeBack sets Timer's game time to the value sent.
        Do("send Game OpenAboutUs", "click " + G + "PanelPause/Mainboard/btn_aboutUs", "send Game VersionName 1.2", "send Game TimeBack 123");
        Assert.Contains("native: GetVersionName()", Log);
        Assert.Equal("版本号:1.2", Text(G + "PanelAboutUs/Mainboard/txt_version"));
        Assert.Equal(123, Timer.Instance.GameTime);
    }

    [Fact]
    public void ChineseWinPageGiftCountsDownThenPaysAndOtherExtrasCallTheNativeSide()
    {
        Start("Chinese");
        Win();
        Assert.Equal("第二天可免费领取500金币！", Text(P + "text"));
        Assert.StartsWith("领取倒计时:23:59:", Text(P + "countdown"));
        Assert.False(Can(P + "btn_ok"));
        // Sending the saved GiftCanGetTime as the native time moves the game clock to the gift
        // time, so the popup switches to paying without a day passing.
        Do("send Game TimeBack " + PlayerPrefs.GetString("GiftCanGetTime"), "wait 0.1");
        Assert.Equal("获得500金币！", Text(P + "text"));
        Do("click " + P + "btn_ok", "wait 2");
        Assert.Equal(500, Coins);
        Assert.Equal(500, Saver.GetCoin());
        Assert.True(Saver.GetIsGetGift());
        Assert.False(Shown(C + "btn_gift"));

        // Each extra opens the shared popup with its own title, and ok sends the listed call and
        // closes it. The trailing space in "Share " requires the Share call to carry an argument.
        foreach (var (button, title, call) in new[] { ("btn_rate", "五星好评有礼", "GotoMarket"),
            ("btn_share", "每日分享礼包", "Share "), ("btn_freeCion", "免费金币", "ShowVideo free") })
        {
            Do("click " + C + button);
            Assert.Equal(title, Text(P + "title"));
            Do("click " + P + "btn_ok");
            Assert.Contains("CallJavaScripts: " + call, Log);
            Assert.False(Shown(G + "Popup"));
        }
        Do("click " + C + "btn_setting", "click " + G + "PanelPause/Mainboard/btn_aboutUs", "click " + G + "PanelAboutUs/Mainboard/btn_qq");
        Assert.True(Shown(G + "PanelAboutUs"));
        foreach (var call in new[] { "SwitchAboutUs", "GetVersionName", "SkipQQChat" }) Assert.Contains("CallJavaScripts: " + call, Log);
        Do("click " + G + "PanelAboutUs/Mainboard/btn_close", "click " + G + "PanelPause/Mainboard/btn_close");
        Assert.False(Shown(G + "PanelPause") || Shown(G + "PanelAboutUs"));
    }

    /// <summary>Shares, leaves the app and comes back `away` seconds later; returns the share popup's text.</summary>
    string ShareAndReturn(long away)
    {
        // The text is read before ok, so it is what the popup showed on opening, before this share
        // is paid.
        Do("click " + C + "btn_share");
        string text = Text(P + "text");
        Do("click " + P + "btn_ok", "pause");
        // The time of leaving is kept only in Timer's memory: moved back instead of sleeping.
        var left = typeof(Timer).GetField("exitAppTime", BindingFlags.NonPublic | BindingFlags.Instance);
        // With away 10, a leave time T becomes T − 10, so resume sees 10 seconds gone; if the
        // field is renamed, GetField gives null and this line throws.
        left.SetValue(Timer.Instance, (long)left.GetValue(Timer.Instance) - away);
        Do("resume", "wait 1");
        return text;
    }

    [Fact]
    public void ShareRewardOnReturnComesBackEachNewDayAndFirstLoginSetsTheGiftTime()
    {
        Start("Chinese");
        Win();
        long mark = long.Parse(Saver.GetUpdateTime());
        // The mark is one day after first login, so mark minus now is at most one day; the 10
        // second slack covers the time between login and this read.
        Assert.InRange(mark - Saver.GetNowTime(), Consts.oneday_stamp - 10, Consts.oneday_stamp);
        Assert.Equal(mark.ToString(), PlayerPrefs.GetString("GiftCanGetTime"));
        Assert.NotEqual("0", PlayerPrefs.GetString("IsFirstTimeLogin", "0"));
        Do("click " + P + "btn_close");

        // Returning at once pays nothing and leaves the share flag unset. The first return after
        // 10 seconds pays 100, and a second one shows the already-paid text.
        ShareAndReturn(0);
        Assert.False(Saver.GetIsClickShare());
        Assert.Equal(0, Coins);
        Assert.Equal("每日首次分享可免费领取100金币！", ShareAndReturn(10));
        Assert.Equal(100, Saver.GetCoin());
        Assert.Equal("每日首次分享奖励已领取！", ShareAndReturn(10));
        Assert.Equal(100, Coins);

        // Sending the mark as the native time crosses into the next day, so the mark moves on by
        // exactly one day and the share pays again, taking the save to 200.
        Do("send Game TimeBack " + mark, "wait 1.1");
        Assert.Equal(mark + Consts.oneday_stamp, long.Parse(Saver.GetUpdateTime()));
        Assert.Equal("每日首次分享可免费领取100金币！", ShareAndReturn(10));
        Assert.Equal(200, Saver.GetCoin());
    }

    [Fact]
    public void UntouchedWinPageAsksForAnInterstitialAfter45Seconds()
    {
        Start("Chinese", android: true);
        Win();
        const string ad = "native: ShowInterstitial(noaction)";
        // The Return key at 40 seconds restarts the 45 second idle count, so the ad falls at 85:
        // none by 84 (40 + 44), one by 86.
        Do("wait 40", "key Return", "wait 44");
        Assert.Equal(0, Count(ad));
        Do("wait 2");
        Assert.Equal(1, Count(ad));
    }

    [Fact]
    public void AndroidBackTwiceWithinThreeSecondsExitsAndSpaceSavesAScreenshot()
    {
        Start("English", android: true);
        // Two backs 3.5 seconds apart do not exit, but a back 1 second after the second one does.
        Do("key Escape", "wait 3.5", "key Escape");
        Assert.DoesNotContain("native: ExitSDK()", Log);
        Do("wait 1", "key Escape");
        Assert.Contains("native: ExitSDK()", Log);
        File.Delete("1.png");
        Do("key Space");
        string picture = File.ReadAllText("1.png");
        File.Delete("1.png");
        Assert.Contains("btn_start", picture);
    }

    [Fact]
    public void GameOverFadesInTheMaskAndRemovesThePlayer()
    {
        Start();
        Do("click UI/StartPage/btn_start", "wait 1", "send Game GameOver", "wait 0.2");
        Assert.InRange(Object("UI/mask").GetComponent<Image>().color.a, 0.1f, 0.9f);
        Do("wait 0.4");
        Assert.Equal(1f, Object("UI/mask").GetComponent<Image>().color.a);
        Assert.True(Object("Player") == null);
    }

    [Fact]
    public void AnalyticsRecordsTheSessionLevelsAdsAndCoins()
    {
        // The path is set before SaveCoin so the 100 coins go into this test's file; Start writes
        // Coin only for a positive coins argument.
        PlayerPrefs.path = Prefs;
        Saver.SaveCoin(100);
        Start();
        Do("click UI/StartPage/btn_start", "wait 1", "swipe right", "wait 1", "click UI/InGamePage/btn_pause",
            "click UI/InGamePage/PanelPause/Mainboard/btn_restart", "wait 3.5");
        Do(Level1);
        Do("click UI/WinPage/btn_collect_ad", "send Game VideoIsLoading 5x", "send Game VideoOver 5x", "send Game VideoADReward 5x",
            "send Game SkipVideoAD 1x", "wait 3", "click UI/WinPage/btn_shop", "click UI/ShopPage/Mainboard/btns/btn_buy", "wait 3", "pause");
        // The retry record counts the one swipe made before restarting, and the win's moves=3
        // counts only Level1's three swipes after it.
        foreach (var record in new[] { "user opengame level=1", "user startgame", "level enter level=1 seconds=0 moves=0",
            "level retry level=1 seconds=2 moves=1", "level win level=1 seconds=4 moves=3", "ads video freefivecoin exposure",
            "ads video freefivecoin click", "ads video freefivecoin adsloading", "ads video freefivecoin over",
            "ads video freefivecoin reward", "ads video freecoin close", "props getprops freefivecoin level=1 amount=20 count=0",
            "ads video freecoin exposure", "props useprops none level=1 amount=100 count=2", "user exitgame" })
            Assert.Contains("AliyunLog: " + record, Log);
    }

    [Fact]
    public void HudShowsHealthAndAFloatingDamageNumber()
    {
        Start();
        // 3 of 4 health gives the label 3 and a fill of 3/4 = 0.75. The damage number starts below
        // full scale and is gone 0.6 seconds after it was sent.
        Do("send HUD UpdateHealth 3 4", "send HUD FloatingNumber 7", "wait 0.1");
        Assert.Equal("3", Object("HUD/health").GetComponent<Text>().text);
        Assert.Equal(0.75f, Object("HUD/fill").GetComponent<Image>().fillAmount);
        var damage = Object("HUD/hud_damage(Clone)");
        Assert.Equal("7", damage.GetComponent<Text>().text);
        Assert.True(damage.transform.localScale.x < 1);
        Do("wait 0.5");
        Assert.True(damage == null);
    }

    [Fact]
    public void UiHelpersTurnPanelsFadePagesFloatCoinsAndDrawLines()
    {
        Start();
        Do("send UI ShowTurnPannel UI/LOGO 1", "click UI/StartPage/btn_policy", "click UI/StartPage/btn_start", "wait 0.1");
        Assert.Contains("open url: https://policy.example/privacypolicy", Log);
        Assert.InRange(Object("UI/StartPage").GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
        var pause = Object("UI/InGamePage/PanelPause");
        Do("click UI/InGamePage/btn_pause", "wait 0.4");
        Assert.Equal(1f, pause.GetComponent<CanvasGroup>().alpha);
        Do("click UI/InGamePage/PanelPause/Mainboard/btn_resume", "wait 0.4");
        Assert.False(pause.activeSelf);
        Assert.False(Shown("UI/StartPage"));
        Do(Level1);
        Assert.True(Shown("UI/LOGO"));
        Assert.Equal(0f, Object("UI/LOGO").transform.localScale.x);

        Do("click UI/WinPage/btn_collect", "wait 0.1");
        Assert.Equal("+1", Text("UI/GlobalPage/FloatingNum(Clone)"));
        Do("wait 2");
        Assert.Null(Object("UI/GlobalPage/FloatingNum(Clone)"));
        // The Vector2 points widen to Vector3 with z 0, and Vector3's ToString with the 0.##
        // format prints them as (1, 2, 0).
        Utilities.Instance.DrawLineBetweenTowPoints(new Vector2(1, 2), new Vector2(3, 4));
        Assert.Contains("line (1, 2, 0) -> (3, 4, 0)", Log);
    }
}
