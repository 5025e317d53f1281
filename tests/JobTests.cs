/*
 * Play the main jobs from a fresh start, mostly in English: the start page, sliding through level
 * 1, the win page's coin rewards, level 2, pausing and the shop. Each test steps the host with
 * clicks, swipes and waits, then checks widgets, Saver's saved values and the captured log.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, run from the start as a player would.</summary>
public class JobTests : Play
{
    [Fact]
    public void StartShowsTheStartPageWithItemZeroOwnedAndMusic()
    {
        Start();
        Do("wait 0.5");
        Assert.Equal(18, Game.Instance.itemList.Count);
        Assert.Equal("0", Saver.GetItem().Keys.Single().ToString());
        Assert.True(Shown("UI/StartPage/btn_start"));
        Assert.False(Shown("UI/InGamePage"));
        Assert.NotEqual(1f, Object("UI/StartPage/btn_start").transform.localScale.x);
        Assert.NotEqual(Vector2.zero, Object("UI/StartPage/bg").GetComponent<UnityEngine.UI.Image>().material.offset);
        Assert.Equal("bgm", Object("Game").GetComponents<AudioSource>()[1].clip.name);
        // The second Start reuses the same prefs file, so it keeps what the first run saved; the
        // LOGO is gone within 2.1 seconds.
        Start("Chinese");
        Assert.True(Shown("UI/LOGO"));
        Do("wait 2.1");
        Assert.False(Shown("UI/LOGO"));
    }

    [Fact]
    public void PlayBuildsTheLevelAndSlidesEatingItems()
    {
        Start();
        Do("click UI/StartPage/btn_start", "wait 1");
        Assert.Equal("Level 1", Text("UI/InGamePage/Level/current"));
        Assert.Equal("0/4", Text("UI/InGamePage/progress/text"));
        Assert.True(Shown("Player/mesh"));
        // A swipe down from the start cell is blocked: the player plays the hit animation and the
        // move count stays 0.
        Do("swipe down", "wait 1");
        Assert.Equal("OnHit", Object("Player/mesh").GetComponent<Animator>().lastTrigger);
        Assert.Equal(0, Player.Instance.MoveCounter);
        // Right from (0,0) eats (0,1), then down eats (1,1) and (2,1), giving 3/4 items in 2
        // moves.
        Do("swipe right", "wait 1", "swipe down", "wait 1");
        Assert.Equal("3/4", Text("UI/InGamePage/progress/text"));
        Assert.Equal((2, 1), (Player.Instance.row, Player.Instance.col));
        Assert.Equal(GridManager.Instance.GetGrid(2, 1).transform.position, Object("Player").transform.position);
        Assert.Equal(2, Player.Instance.MoveCounter);
    }

    [Fact]
    public void ClearShowsTheWinPageAndLogsTheWin()
    {
        Start();
        Win();
        Assert.False(Shown("UI/InGamePage"));
        Assert.True(Shown("UI/WinPage"));
        // The advert collect pays five times the plain one: x25 against x5.
        Assert.Equal("x5", Text("UI/WinPage/btn_collect/Container/text"));
        Assert.Equal("x25", Text("UI/WinPage/btn_collect_ad/Container/text"));
        Assert.Contains("AliyunLog: level win level=1", Log);
    }

    [Fact]
    public void CollectPaysTheLabelAndSavesTheCoins()
    {
        Start();
        Win();
        Do("click UI/WinPage/btn_collect", "wait 2");
        Assert.Equal("5", Text("UI/GlobalPage/Coin/text"));
        Assert.Equal(5, Saver.GetCoin());
        Assert.True(Shown("UI/WinPage/btn_next_level"));
        Assert.True(Shown("UI/WinPage/btn_shop"));
        Assert.False(Shown("UI/WinPage/btn_collect"));
        Assert.DoesNotContain("插屏广告", Log);
    }

    [Fact]
    public void CollectFiveTimesAfterTheRewardedVideo()
    {
        Start();
        Win();
        // The coins are paid on the native VideoADReward answer: 5 × 5 = 25.
        Do("click UI/WinPage/btn_collect_ad", "send Game VideoADReward 5x", "wait 3");
        Assert.Equal(25, Saver.GetCoin());
        Assert.True(Shown("UI/WinPage/btn_next_level"));
        Assert.Contains("AliyunLog: ads video freefivecoin reward", Log);
    }

    [Fact]
    public void NextLevelBuildsLevelTwo()
    {
        Start();
        Win();
        Do("click UI/WinPage/btn_collect", "wait 2", "click UI/WinPage/btn_next_level", "wait 1");
        Assert.Equal(2, Saver.GetLevel());
        Assert.Equal("Level 2", Text("UI/InGamePage/Level/current"));
        Assert.Equal("0/8", Text("UI/InGamePage/progress/text"));
        Assert.False(Shown("UI/WinPage"));
        Assert.Equal(GridManager.Instance.GetGrid(0, 0).transform.position, Object("Player").transform.position);
    }

    [Fact]
    public void PauseResumeRestartAndSound()
    {
        Start();
        Do("click UI/StartPage/btn_start", "wait 1", "swipe right", "wait 1", "click UI/InGamePage/btn_pause", "wait 1");
        // In the stubbed clock, deltaTime is a 1/30 step times timeScale, so with timeScale 0
        // scaled timers stop while paused.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("UI/InGamePage/PanelPause"));
        Do("click UI/InGamePage/PanelPause/Mainboard/btn_sound");
        Assert.False(Saver.GetSoundState());
        Assert.Equal(0, Sound.Instance.BgVolume);
        Assert.Equal("sound_off", Object("UI/InGamePage/PanelPause/Mainboard/btn_sound/image").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // Restart hides the game page at 2.9 seconds and rebuilds level 1 by 3.4. The retry record
        // holds 2 seconds of play and the 1 move before it.
        Do("click UI/InGamePage/PanelPause/Mainboard/btn_restart", "wait 2.9");
        Assert.False(Shown("UI/InGamePage"));
        Do("wait 0.5");
        Assert.Equal("0/4", Text("UI/InGamePage/progress/text"));
        Assert.Contains("AliyunLog: level retry level=1 seconds=2 moves=1", Log);
        Do("wait 1", "click UI/InGamePage/btn_pause", "click UI/InGamePage/PanelPause/Mainboard/btn_resume", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("UI/InGamePage/PanelPause"));
        Do("swipe right", "wait 1");
        Assert.Equal("1/4", Text("UI/InGamePage/progress/text"));
    }

    [Fact]
    public void ShopBuysAnItemOfTheOpenPage()
    {
        // 295 + 5 from the collect gives 300. Each buy costs 100 times the items owned, so 100
        // with one item, then 200, which leaves 0 after UnlockByOrder.
        Start(coins: 295);
        Win();
        Do("click UI/WinPage/btn_collect", "wait 2");
        // The shop pip is on with 300 coins against a 100 price.
        Assert.True(Shown("UI/WinPage/btn_shop/pip"));
        Do("click UI/WinPage/btn_shop", "wait 1");
        Assert.Equal("100", Text("UI/ShopPage/Mainboard/btns/btn_buy/Price/text"));
        Assert.Equal("banana", Object("ItemCamera/Cameras/Camera1/Container/item").GetComponent<MeshFilter>().mesh.name);
        Do("click UI/ShopPage/Mainboard/btns/btn_buy", "wait 1");
        Assert.True(Shown("UI/ShopPage/Mainboard/slot_flash"));
        // A tab pressed during the flash does not change the page the buy is on.
        Do("click UI/ShopPage/Tabs/tab_1", "wait 2");
        Assert.Equal(2, Saver.GetItem().Count);
        Assert.Equal(200, Saver.GetCoin());
        // The highest owned id is this buy's item, since only item 0 was owned before.
        int bought = Saver.GetItem().Keys.Max();
        Assert.True(Shown("UI/ShopPage/Mainboard/Container/slot" + bought + "/item"));
        Assert.Equal("200", Text("UI/ShopPage/Mainboard/btns/btn_buy/Price/text"));
        Do("send UI/ShopPage UnlockByOrder", "wait 1");
        Assert.Equal(3, Saver.GetItem().Count);
        Assert.Equal(0, Saver.GetCoin());
        // Need shows the price minus the coins held: 300 − 0.
        Assert.Equal("Need 300", Text("UI/ShopPage/Mainboard/btns/btn_buy/text"));
        // The 1x video reward pays 100 straight into the coins while the shop is open.
        Do("send Game VideoADReward 1x", "wait 1");
        Assert.Equal(100, Saver.GetCoin());
        Do("click UI/ShopPage/Tabs/tab_1", "wait 1");
        Assert.Equal("kiwi", Object("ItemCamera/Cameras/Camera2/Container/item").GetComponent<MeshFilter>().mesh.name);
        Assert.False(Shown("UI/ShopPage/Mainboard/btns/btn_buy"));
        Do("click UI/ShopPage/Mainboard/btn_close", "wait 1");
        Assert.False(Shown("UI/ShopPage"));
        Assert.False(Shown("ItemCamera/Cameras"));
        // Random buys leave gaps in the owned ids: each slot shows whether its own item is owned,
        // and UnlockByOrder fills the first gap.
        Saver.SaveItem(new Dictionary<int, string> { { 0, "apple" }, { 1, "banana" }, { 3, "grape" } });
        Do("click UI/WinPage/btn_shop", "wait 1");
        Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(i is 0 or 1 or 3, Shown("UI/ShopPage/Mainboard/Container/slot" + i + "/item")));
        Do("send UI/ShopPage UnlockByOrder", "wait 1");
        Assert.Equal(new[] { 0, 1, 2, 3 }, Saver.GetItem().Keys.OrderBy(k => k));
    }
}
