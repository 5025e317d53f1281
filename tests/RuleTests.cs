/*
 * Check the rules behind the jobs: where a slide stops, when a level counts as cleared, which ad a
 * win brings, what a buy costs, and the timings of the banner, free video, daily mark and gift.
 * Tests that need a saved state write it to this test's prefs file before Start, so the fresh run
 * reads it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and timings that the jobs rest on.</summary>
public class RuleTests : Play
{
    const string Buy = "UI/ShopPage/Mainboard/btns/btn_buy";

    /// <summary>Plays level 2's layout (levels 2 and 6) from the start page to its win page.</summary>
    static void WinSecondLayout() => Do("click UI/StartPage/btn_start", "wait 1", "swipe down", "wait 1", "swipe right", "wait 1", "swipe up", "wait 1", "swipe down", "wait 2");

    [Fact]
    public void SlideStopsBeforeAGapAndAtTheEdge()
    {
        Start();
        Do("click UI/StartPage/btn_start", "wait 1");
        var grids = GridManager.Instance;
        // GetMovableGrids lists the cells a slide would cross: right from (0,0) stops at (0,1)
        // before a gap, down from (0,1) runs two cells to the edge, and left from the edge gives
        // none.
        Assert.Equal(new[] { (0, 1) }, grids.GetMovableGrids(Direction.Right, 0, 0).Select(g => (g.Row, g.Col)));
        Assert.Equal(new[] { (1, 1), (2, 1) }, grids.GetMovableGrids(Direction.Down, 0, 1).Select(g => (g.Row, g.Col)));
        Assert.Empty(grids.GetMovableGrids(Direction.Left, 0, 0));
        // The second right swipe from (0,1) has nothing to cross, so neither the player nor the
        // 1/4 count changes.
        Do("swipe right", "wait 1", "swipe right", "wait 1");
        Assert.Equal((0, 1), (Player.Instance.row, Player.Instance.col));
        Assert.Equal("1/4", Text("UI/InGamePage/progress/text"));
    }

    [Fact]
    public void LevelClearsOnlyOnItsLastItemAndThenTakesNoSwipes()
    {
        Start();
        Do("click UI/StartPage/btn_start", "wait 1", "swipe right", "wait 1", "swipe down", "wait 2");
        Assert.False(Shown("UI/WinPage"));
        // The right swipe eats the last item, moving from (2,1) to (2,2). The left swipe after the
        // win moves nothing, and the level is reported finished once.
        Do("swipe right", "wait 2", "swipe left", "wait 1");
        Assert.True(Shown("UI/WinPage"));
        Assert.Equal((2, 2), (Player.Instance.row, Player.Instance.col));
        Assert.Equal(1, Count("CallJavaScripts: FinishLevel 1"));
    }

    [Fact]
    public void InterstitialFollowsLanguageAndLevel()
    {
        PlayerPrefs.path = Prefs;
        PlayerPrefs.SetInt("Level", 6);
        Start();
        // Level 6 in English logs an interstitial at the win. The level is then set back to 2 in
        // the same file before the Chinese start.
        WinSecondLayout();
        Do("click UI/WinPage/btn_collect", "wait 2");
        Assert.Contains("AliyunLog: ads insertads win show level=6", Log);
        PlayerPrefs.SetInt("Level", 2);
        Start("Chinese");
        WinSecondLayout();
        Do("click UI/WinPage/btn_collect", "wait 2");
        Assert.Contains("CallJavaScripts: ShowInterstitial end", Log);
    }

    [Fact]
    public void ShortOfCoinsTheBuyShowsWhatIsMissingAndIsOff()
    {
        Start(coins: 30);
        Win();
        Do("click UI/WinPage/btn_collect", "wait 2");
        Assert.False(Shown("UI/WinPage/btn_shop/pip"));
        Do("click UI/WinPage/btn_shop", "wait 1", "click " + Buy, "wait 3");
        // 30 + 5 = 35 coins against a price of 100: the button shows 65 missing and is off, and
        // the click buys nothing.
        Assert.Equal("Need 65", Text(Buy + "/text"));
        Assert.False(Object(Buy).GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Single(Saver.GetItem());
        Assert.Equal(35, Saver.GetCoin());
    }

    [Fact]
    public void BuyingRunsToTheLastItemOnBothPages()
    {
        Start(coins: 20000);
        Win();
        Do("click UI/WinPage/btn_collect", "wait 2", "click UI/WinPage/btn_shop", "wait 1");
        // Item 0 is owned, so 8 buys finish page 0 and 9 more finish page 1. Each buy costs 100
        // times the items owned: 100 + 200 + … + 1700 = 15300, taken from 20000 + 5.
        for (int i = 0; i < 8; i++) Do("click " + Buy, "wait 3");
        Assert.Equal(Enumerable.Range(0, 9), Saver.GetItem().Keys.OrderBy(k => k));
        Assert.False(Shown(Buy));
        Do("click UI/ShopPage/Tabs/tab_1", "wait 1");
        for (int i = 0; i < 9; i++) Do("click " + Buy, "wait 3");
        Assert.Equal(Enumerable.Range(0, 18), Saver.GetItem().Keys.OrderBy(k => k));
        Assert.Equal(20005 - 15300, Saver.GetCoin());
        Assert.False(Shown(Buy));
        Assert.False(Object("UI/WinPage/btn_shop/pip").activeSelf);
        Assert.All(Enumerable.Range(0, 9), i => Assert.True(Shown("UI/ShopPage/Mainboard/Container/slot" + i + "/item")));
        // The player closes the shop, comes back later and opens it afresh with all 18 owned.
        Do("click UI/ShopPage/Mainboard/btn_close", "wait 1");
        // A fresh run on the same file, with all 18 owned, must open the shop with no buy button.
        Start();
        Win();
        Do("click UI/WinPage/btn_collect", "wait 2", "click UI/WinPage/btn_shop", "wait 2");
        Assert.Equal(0, Object("UI/ShopPage/Mainboard").transform.localPosition.y);
        Assert.False(Shown(Buy));
    }

    [Fact]
    public void BannerShowsTwentyFiveSecondsThenRestsFive()
    {
        Start("Chinese");
        // By 26.5 seconds the banner has shown once and not closed; the close comes by 27.5 and
        // the next show by 31.5.
        Do("wait 26.5");
        Assert.Equal(1, Count("CallJavaScripts: ShowBanner main"));
        Assert.Equal(0, Count("CallJavaScripts: CloseBanner"));
        Do("wait 1");
        Assert.Equal(1, Count("CallJavaScripts: CloseBanner"));
        Do("wait 4");
        Assert.Equal(2, Count("CallJavaScripts: ShowBanner main"));
    }

    [Fact]
    public void FreeVideoCoolsDownFiftyEightSecondsAfterItsReward()
    {
        Start("Chinese");
        Win();
        const string button = "UI/WinPage/Guonei/Container/btn_freeCion";
        Do("send Game HasVideo free", "wait 0.1");
        Assert.True(Shown(button));
        // Still hidden 58.1 seconds after VideoBack (2.1 + 56) and back by 59.6, so the cooldown
        // ends in that window.
        Do("send Game VideoBack free", "wait 2.1");
        Assert.False(Shown(button));
        Do("wait 56");
        Assert.False(Shown(button));
        Do("wait 1.5");
        Assert.True(Shown(button));
    }

    [Fact]
    public void DailyMarkSkipsEveryMissedDay()
    {
        // The mark is 3 days and 100 seconds in the past. The check moves it in whole days to the
        // first time after now: mark + 3 days is still 100 seconds ago, so it lands on mark + 4
        // days.
        long mark = Saver.GetNowTime() - 3 * Consts.oneday_stamp - 100;
        PlayerPrefs.path = Prefs;
        Saver.SetUpdateTime(mark.ToString());
        Saver.SetFirstShare(1);
        Start();
        Do("wait 1.1");
        Assert.Equal((mark + 4 * Consts.oneday_stamp).ToString(), Saver.GetUpdateTime());
        Assert.True(Saver.GetFirstShare());
    }

    [Fact]
    public void GiftCountsDownToItsTimeThenPaysFiveHundred()
    {
        long now = Saver.GetNowTime();
        PlayerPrefs.path = Prefs;
        PlayerPrefs.SetString("IsFirstTimeLogin", now.ToString());
        Saver.SetUpdateTime((now + Consts.oneday_stamp).ToString());
        // The gift is due 40 seconds after now; Win's own waits plus 40 more pass that time, so
        // the popup pays.
        PlayerPrefs.SetString("GiftCanGetTime", (now + 40).ToString());
        Start("Chinese");
        Win();
        const string popup = "UI/WinPage/Guonei/Popup/Mainboard/";
        Assert.Matches(@"^领取倒计时:00:00:\d\d$", Text(popup + "countdown"));
        Assert.False(Object(popup + "btn_ok").GetComponent<UnityEngine.UI.Button>().interactable);
        Do("wait 40");
        Assert.Equal("获得500金币！", Text(popup + "text"));
        Do("click " + popup + "btn_ok", "wait 1");
        Assert.Equal(500, Saver.GetCoin());
        Assert.True(Saver.GetIsGetGift());
        Assert.False(Shown("UI/WinPage/Guonei/Popup"));
    }

    [Fact]
    public void SoundStateIsKeptAcrossARestartOfTheProgram()
    {
        Start("Chinese");
        Win();
        Do("click UI/WinPage/Guonei/Container/btn_setting", "click UI/WinPage/Guonei/PanelPause/Mainboard/btn_sound");
        Assert.False(Saver.GetSoundState());
        Start("Chinese");
        // The sound state saved in the first run mutes both volumes and sets the off sprite when
        // the program starts again.
        Assert.Equal(0, Sound.Instance.EffectVolume);
        Assert.Equal(0, Sound.Instance.BgVolume);
        Assert.Equal("sound_off", Object("UI/InGamePage/PanelPause/Mainboard/btn_sound/image").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }
}
