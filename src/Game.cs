/*
 * Runs the game's top-level flow as a singleton built around a state machine with Wait, Normal,
 * Pause and GameOver states. Start loads the item data assets, unlocks the first shop item when
 * nothing is saved, and initializes the localization, UI, level and sound services. Update takes a
 * screenshot on Space and, on Android, needs a second back press within three seconds to exit.
 * While the state is Normal, play time accumulates; leaving Normal snapshots the time and move
 * count that later level logs report. Most other methods forward level, coin and ad events to
 * AliyunLog or to the JavaScript bridge in Saver.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using MonsterLove.StateMachine;
using DG.Tweening;

public class Game : Singleton<Game> {

    /// <summary>
    /// The state machine binds Normal_Update and Normal_Exit to the Normal state by their names.
    /// </summary>
    enum GameStates { Wait, Normal, Pause, GameOver };

    public List<ItemDataBase> itemList;

    private int ADCounter;

    /// <summary>
    /// Scaled play time in seconds, grown only in Normal and reset to zero by UmengStartLevel.
    /// </summary>
    private float timer;

    private int reward = 30;

    public Player player;

    GameStates gameState;

    StateMachine<GameStates> fsm;

    /// <summary>
    /// Incremented before each capture, so the first screenshot is named 1.png.
    /// </summary>
    int screenshotID;

    /// <summary>
    /// Back presses counted so far: 0 means none yet, 1 means the exit window is open.
    /// </summary>
    int backPressCount;

    private bool backWindowOpen;

    private float backWindowTime;
	
	/// <summary>
	/// Whole seconds from the last Normal_Exit snapshot, sent with win and retry logs.
	/// </summary>
	int seconds;

	private int moveCounter;
	
	/// <summary>
	/// Cached count of unlocked items, refreshed by LogUnlock; stays 0 until LogUnlock runs.
	/// </summary>
	int totalItem;

    private void Start() {
        // The machine must be initialized on this component before ChangeState can be called.
        fsm = StateMachine<GameStates>.Initialize(this);
        fsm.ChangeState(GameStates.Wait);

        Localization.Instance.Init();

        UI.Instance.Init();

        // Every ItemDataBase asset under the data path is appended to itemList, which must already
        // exist because it is never created here.
        List<UnityEngine.Object> tempitemList = new List<UnityEngine.Object>(Resources.LoadAll(Consts.Path_Data_Item, typeof(ItemDataBase)));

        for (int i = 0; i < tempitemList.Count; i++) {
            ItemDataBase item = tempitemList[i] as ItemDataBase;
            itemList.Add(item);
        }

        // With no saved unlocked items, item 0 is unlocked so the shop starts with one item.
        if (Saver.GetItem().Count <= 0) {
            UI.Instance.shopPage.Unlock(0, true);
        }

        LevelManager.Instance.Init();

        Sound.Instance.PlayBg("bgm");
    }

    private void Update() {
        
        // This runs before the language check, so screenshots work in every language; the second
        // argument captures at twice the screen resolution.
        if(Input.GetKeyDown(KeyCode.Space)) {
            screenshotID++;
            ScreenCapture.CaptureScreenshot(screenshotID + ".png", 2);
        }


        // With Chinese selected, the Android back-button handling below is skipped completely.
        if (Localization.Instance.language == Language.Chinese) {
            return;
        }

        // The first Escape opens a three-second window, and a second Escape inside it calls
        // ExitSDK.
        if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {

            if (backPressCount == 0) {
                backPressCount++;
                backWindowOpen = true;

            } else {
                backPressCount = 0;
                backWindowTime = 0;
                backWindowOpen = false;
                Saver.CallJavaScripts("ExitSDK");

            }
        }

        if (backWindowOpen == true) {
            // Unscaled time is used so the window still expires while a pause holds timeScale at
            // 0.
            backWindowTime += Time.unscaledDeltaTime;
            if (backWindowTime >= 3) {

                backPressCount = 0;
                backWindowTime = 0;
                backWindowOpen = false;
            }
        }
    }

    void Normal_Update() {
        timer += Time.deltaTime;
    }

    /// <summary>
    /// Normal_Exit runs whenever the state machine leaves Normal (to Pause, Wait or GameOver), so a
    /// pause also snapshots the timer and move count used by LogWin and LogRestart; both are cleared
    /// only when a level starts.
    /// </summary>
    void Normal_Exit() {
        // Worked example: a timer of 75.4 gives 15.4 after % 60, which rounds to 15, so minutes
        // are dropped.
        seconds = Mathf.RoundToInt(timer % 60);
        this.moveCounter = player.MoveCounter;
        Debug.Log("--------------------Sec:" + seconds);
    }

    public string GetRegtime() {
        // Returns the timestamp stored by LogOpenGame, or "0" if it was never stored.
        return PlayerPrefs.GetString("IsFirstTimeLogin", "0");
    }

    int GetPlayerMoveCount() {
        return player.MoveCounter;
    }

    public int GetCurrentLevel() {
        return Saver.GetLevel();
    }

    public int GetTotalCoins() {
        return DataManager.Coin;
    }


    public void ADExposureFreeCoin() {
        Debug.Log("ADExposed");
        AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.exposure);
    }

    public void ADExposureBonus() {
        Debug.Log("ADExposed");
        AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.exposure);
    }

    public void LogOpenGame() {
        if (Saver.IsFirstTimeLogin()) {
            long now = Saver.GetNowTime();
            PlayerPrefs.SetString("IsFirstTimeLogin", now.ToString());
        }
        Debug.Log("Open Game");
    }

    public void LogStart() {
        Debug.Log("Start Game");
        AliyunLog.Instance.UserdataLog(EMLoginState.startgame);
    }

    public void LogWin() {
        Debug.Log("Win");



        // seconds and moveCounter are current only if the state left Normal for this level, for
        // example through UmengFinishLevel, before this call.
        AliyunLog.Instance.LevelLog(EMLevelState.win, seconds, moveCounter);
    }

    public void LogRestart() {
        Debug.Log("Restart");

        AliyunLog.Instance.LevelLog(EMLevelState.retry, seconds, moveCounter);
    }

    int GetUnlockedItems() {
        return Saver.GetItem().Count;
    }

    int CurrentLevelCoins() {
        return LevelManager.Instance.totalItems;
    }

    public void LogGetCoin(int amount) {
        Debug.Log("获得了金币");
    }

    public void LogComsumeCoin(int amount) {
        Debug.Log("消耗金币:" + amount);
        // The fourth argument is the cached unlocked-item count plus one, so it is 1 before any
        // LogUnlock call.
        AliyunLog.Instance.PropLog(EMPropsType.useprops, EMPropsGetLocaltion.none, amount, totalItem + 1);
    }

    public void LogUnlock(int unlockItemID) {
        Debug.Log("解锁物品ID:" + unlockItemID);

        totalItem = GetUnlockedItems();

        Debug.Log("解锁物品数量：" + totalItem);
    }

    public void LogCollectCoins(int amount) {
        // The amount parameter is not logged; the level's totalItems value is logged instead.
        int levelCoins = CurrentLevelCoins();
        AliyunLog.Instance.PropLog(EMPropsType.getprops, EMPropsGetLocaltion.levegain, levelCoins, 0);
    }

    public void LogADBonus(int mul) {
        int levelCoins = CurrentLevelCoins();
        // Example: 12 level items with mul 5 logs 60.
        levelCoins *= mul;
        AliyunLog.Instance.PropLog(EMPropsType.getprops, EMPropsGetLocaltion.freefivecoin, levelCoins, 0);
    }

    public void LogADFreeCoins(int amount) {
        AliyunLog.Instance.PropLog(EMPropsType.getprops, EMPropsGetLocaltion.freecoin, amount, 0);
    }


    public void InitUmengSDK() {
    }

    public void UmengStartLevel(int Level) {
        // Entering a level is logged with zero time and zero moves.
        AliyunLog.Instance.LevelLog(EMLevelState.enter, 0, 0);
        // A new level counts its play time and moves from zero.
        player.MoveCounter = 0;
        timer = 0;
        fsm.ChangeState(GameStates.Normal);
        if (Localization.Instance.language == Language.Chinese) return;
        Saver.CallJavaScripts("StartLevel", Level.ToString());
    }

    public void UmengFinishLevel(int level) {
        // Leaving Normal here runs Normal_Exit, which stores this level's time and moves for
        // LogWin.
        fsm.ChangeState(GameStates.Wait);
        if (Localization.Instance.language == Language.Chinese) return;
        Saver.CallJavaScripts("FinishLevel", level.ToString());

    }

    public int Reward {
        get {
            return reward;
        }

        set {
            reward = value;
        }
    }


    public void ShowVideoADCoinBonus() {
        Debug.Log("播放5倍金币视频");
        AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.click);

    }
    public void ShowVideoADFreeCoin() {
        Debug.Log("播放一次性奖励视频");
        AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.click);

    }



    public void VideoADReward(string str) {
        // Only "5x" and "1x" fire a reward log and a UI event; any other string does nothing.
        switch (str) {
            case "5x": {
                    AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.reward);
                    UI.Instance.EventHandler("E_OnFinishVideoCoinBonus", null);
                }
                break;
            case "1x": {
                    AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.reward);
                    UI.Instance.EventHandler("E_OnFinishVideoFreeCoin", null);
                }
                break;
            default:
                break;
        }
    }

    public void ShowInterstitialAD() {
        Debug.Log("插屏广告");
        AliyunLog.Instance.AdsLog(EMADType.insertads, EMAdLocaltion.win, EMADState.show);
    }


    public void VideoIsLoading(string str) {
        // Any string other than "1x" is logged under the five-times coin placement.
        if (str == "1x") {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.adsloading);
        } else {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.adsloading);
        }
    }

    public void SkipVideoAD(string str) {
        Debug.Log("跳过了广告");
        if (str == "1x") {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.close);
        } else {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.close);
        }
    }

    public void VideoOver(string str) {
        Debug.Log("广告播放完毕");
        if (str == "1x") {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.over);
        } else {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.over);
        }
    }

    public void ShowBanner() {
        Debug.Log("开横幅广告");
    }

    public void CloseBanner() {
        Debug.Log("关横幅广告");
    }

    public void GameOver() {
        // The state change runs first because Normal_Exit reads player.MoveCounter, and the player
        // object is destroyed two lines later.
        fsm.ChangeState(GameStates.GameOver);
        UI.Instance.GameOver();
        Destroy(player.gameObject);
    }

    public void PauseGame() {
        player.Pause();
        // A zero timeScale halts scaled time, so the timer stops; the Pause change also snapshots
        // values through Normal_Exit.
        Time.timeScale = 0;
        fsm.ChangeState(GameStates.Pause);
    }

    public void ResumeGame() {
        player.Resume();
        Time.timeScale = 1;
        // The timer is not reset here, so play time continues from where the pause left it.
        fsm.ChangeState(GameStates.Normal);
    }

    public void RestartGame() {
        // Called first so the retry log uses the values snapshotted before this restart.
        LogRestart();
        player.Hide();
        Time.timeScale = 1;
        GridManager.Instance.ResetGrids();
        // The third argument makes the 3-second delay ignore timeScale; timer and MoveCounter are
        // not reset on this path.
        DOVirtual.DelayedCall(3f, () => {
            LevelManager.Instance.InitLevel();
            fsm.ChangeState(GameStates.Normal);
            UI.Instance.inGamePage.Show();
        }, true);
    }
}
