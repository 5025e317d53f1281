/*
 * Runs the shop panel, where items are paged nine to a tab, so item id = slot index + currentPage
 * * 9, and GetSlotID reverses that. Init caches transforms by path and must run before Show or any
 * other member that uses them. Show animates the panel in and opens a tab. UnlockRandom picks
 * among the open tab's unowned ids, through a chain of delayed Flash calls when there are several,
 * and ends in Unlock. Unlock charges coins, saves the owned set, and refreshes the slot, price and
 * buy-button state, which CheckPrice, CheckAllDone and CheckIsCurrentTab decide.
 */
using System;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopPage : MonoBehaviour
{
    private Transform selectedSlot;
    /// <summary>
    /// Container's children in sibling order, filled once by Init; index i is the slot that shows
    /// item i + currentPage * 9.
    /// </summary>
    private List<Transform> slotList;
    private Transform container;
    private Transform mainboard;
    /// <summary>
    /// Highlight that Flash moves from slot to slot; it is active only while a flash sequence runs.
    /// </summary>
    private Transform slot_flash;

    private TextMeshProUGUI price_text;
    private Transform btn_buy;
    /// <summary>
    /// Price label under btn_buy; CheckAllDone and CheckIsCurrentTab show and hide it together with
    /// the button.
    /// </summary>
    private Transform priceOBJ;

    /// <summary>
    /// Free-coin video button: Show hides it on Android outside English, Update re-shows it when a
    /// video is available, and FreeCoinFeedback shrinks it away after a reward.
    /// </summary>
    public GameObject btn_ad;

    /// <summary>
    /// Open tab index; every conversion between item id and slot multiplies it by 9.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Last id picked by Flash; it is kept between calls and removed from the next pick, so
    /// consecutive flashes never land on the same slot.
    /// </summary>
    private int currentID;

    void Start()
    {
    }

    /// <summary>
    /// Paths are fixed, so a renamed child under Mainboard makes Find return null and the later
    /// GetComponent or Find calls throw.
    /// </summary>
    public void Init()
    {
        mainboard = transform.Find("Mainboard");
        container = transform.Find("Mainboard/Container");
        slot_flash = mainboard.Find("slot_flash");
        price_text = transform.Find("Mainboard/btns/btn_buy/Price/text").GetComponent<TextMeshProUGUI>();
        btn_buy = transform.Find("Mainboard/btns/btn_buy");
        priceOBJ = btn_buy.Find("Price");
        slotList = new List<Transform>();
        foreach (Transform slot in container)
        {
            slotList.Add(slot);
        }
    }

    public void Show()
    {
        // In English the free-coin ad exposure goes to Game; otherwise, on Android, the button is
        // hidden and the JavaScript side is asked about a "free" ad, whose reply reaches UI as
        // ES_HasVideoAd and sets IsShowFreeAd for Update.
        if (Singleton<Localization>.Instance.language == Language.English)
        {
            Game.Instance.ADExposureFreeCoin();
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                btn_ad.SetActive(false);
                Saver.CallJavaScripts("CheckHasAwardAds", "free");
            }
        }
        

        // A fade-out still running from Hide is killed, so its callback cannot close the shop again.
        DOTween.Kill(gameObject.GetComponent<CanvasGroup>());
        // Alpha is reset to 0 before fading to 1 over 0.3 seconds, so every opening fades in from
        // fully transparent.
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.3f);

        // The buy button and every slot start at zero scale so they can pop in, and the select
        // markers left from earlier unlocks are cleared.
        btn_buy.localScale = Vector2.zero;

        foreach (Transform child in container)
        {
            child.localScale = Vector2.zero;
            child.Find("select").gameObject.SetActive(false);
        }

        // The board starts 1200 units up and drops in over 0.3 seconds; the buy button pops after
        // it with a further 0.15-second delay, while each slot tweens on its own with a random
        // 0.25 to 0.35 second delay outside the sequence.
        mainboard.localPosition = new Vector2(0, 1200);

        Sequence s = DOTween.Sequence();
        s.Append(mainboard.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack));
        s.Append(btn_buy.DOScale(Vector2.one, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f));
        foreach (Transform child in container)
        {
            child.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack).SetDelay(UnityEngine.Random.Range(0.25f, 0.35f));

        }

        ItemCamera.Instance.Show();
        gameObject.SetActive(true);

        // These run with the previous currentPage; OnTab below repeats them for the tab actually
        // opened.
        CheckPrice();
        CheckAllDone();
        //update icon
        Dictionary<int, string> unlockedItems = Saver.GetItem();
        // Marks slots by page-0 ids only; OnTab then rewrites every slot for the chosen tab.
        for (int i = 0; i < container.childCount; i++)
        {
            if (unlockedItems.ContainsKey(i))
            {
                Debug.Log("own:" + i);
                container.GetChild(i).Find("item").gameObject.SetActive(true);
                container.GetChild(i).Find("question").gameObject.SetActive(false);
            }
        }

        // Fewer than nine owned items opens tab 0; with nine or more, tab 1 opens.
        if (unlockedItems.Count < 9)
        {
            OnTab(0);
        }
        else
        {
            OnTab(1);
        }
    }

    public void Hide()
    {
        // After the 0.2-second fade the item camera is hidden and the page deactivated; Show kills
        // this tween if it reopens first.
        gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
        {
            ItemCamera.Instance.Hide();
            gameObject.SetActive(false);
        });
    }

    private void Select()
    {
    }

    private void DeSelect()
    {
    }

    //Logic
    public void UnlockByOrder()
    {
        Dictionary<int, string> unlockedItems = Saver.GetItem();

        // Unlocks items in order: the next id is the lowest one not yet owned.
        int index = 0;
        while (unlockedItems.ContainsKey(index)) index++;
        // Example: owned ids 0, 1 and 3 give index 2; isFree is left false, so this unlock is
        // charged.
        Unlock(index);
    }

    /// <summary>
    /// Charges the current price unless isFree, then saves the item, refreshes the slot and price,
    /// and re-enables the buttons hidden and the tabs turned off by UnlockRandom.
    /// </summary>
    public void Unlock(int id, bool isFree = false)
    {
        Game.Instance.LogUnlock(id);
        if (!isFree)
        {
            UseCoin();
        }

        Singleton<Sound>.Instance.PlayEffect("unlock");

        btn_buy.gameObject.SetActive(true);
        mainboard.Find("btn_close").gameObject.SetActive(true);
        foreach (Transform tab in transform.Find("Tabs")) tab.GetComponent<Button>().interactable = true;

        //unlock
        ItemDataBase o = Game.Instance.itemList[id];
        Dictionary<int, string> ownedItems = Saver.GetItem();
        // Dictionary.Add throws if o.ID is already a key, so id must not be owned yet.
        ownedItems.Add(o.ID, o.Name);

        Debug.Log(DataManager.Items.Count);

        // The slot comes from currentPage, so id must belong to the open tab; on tab 1, id 11
        // lands in slot 2.
        int slotid = GetSlotID(id);

        container.GetChild(slotid).Find("item").gameObject.SetActive(true);
        container.GetChild(slotid).Find("question").gameObject.SetActive(false);

        // CheckPrice and CheckAllDone read Saver, so they run after this save and see the new item
        // count.
        Saver.SaveItem(ownedItems);
        CheckPrice();
        CheckAllDone();
        GetNewItem(id);
        EventManager.TriggerEvent("CheckShopButtonPip");

        DataManager.forceItem = o.Name;
    }

    public void UnlockRandom()
    {
        // Buy and close stay hidden and the tabs off during the flash animation so it cannot be
        // started twice, the shop closed or the page changed midway; Unlock turns them back on.
        btn_buy.gameObject.SetActive(false);
        mainboard.Find("btn_close").gameObject.SetActive(false);
        foreach (Transform tab in transform.Find("Tabs")) tab.GetComponent<Button>().interactable = false;
        List<ItemDataBase> itemList = Game.Instance.itemList;
        Dictionary<int, string> remainingItems = new Dictionary<int, string>();
        Dictionary<int, string> unlockedItems = Saver.GetItem();
        // Every item whose ID is not owned goes into remainingItems; only its keys are read below.
        for (int i = 0; i < itemList.Count; i++)
        {
            ItemDataBase t = itemList[i];
            if (!unlockedItems.ContainsKey(t.ID))
            {
                remainingItems.Add(t.ID, t.name);
            }
        }

        List<int> currentTabRemainingID = new List<int>();

        // The candidates are the open tab's unowned ids.
        for (int i = 0; i < container.childCount; i++)
        {
            // Example: on tab 1, slot 4 checks id 13.
            if (remainingItems.ContainsKey(i + currentPage * 9))
            {
                currentTabRemainingID.Add(i + currentPage * 9);
            }
        }


        // More than one candidate plays ten flashes before unlocking; with exactly one, it is
        // unlocked straight away.
        if (currentTabRemainingID.Count > 1)
        {
            // Flash is called with counts 10 down to 1, giving ten positions: nine 0.2-second
            // steps with a sound, then a 0.5-second wait before Unlock, about 2.3 seconds in all.
            Flash(currentTabRemainingID, 10);
        }
        else
        {
            // Random.Range with int bounds excludes the maximum, so a single candidate always
            // gives index 0.
            Unlock(currentTabRemainingID[UnityEngine.Random.Range(0, currentTabRemainingID.Count)]);
        }
    }

    /// <summary>
    /// Each call picks one random position, then either schedules the next call with one fewer
    /// flash or, at zero, hides the highlight and unlocks the last pick.
    /// </summary>
    private void Flash(List<int> remainingID,int _flashTimes)
    {
        slot_flash.gameObject.SetActive(true);

        // A copy is used because currentID is removed from it, and remainingID itself must stay
        // whole for the following calls.
        List<int> copy = new List<int>();
        foreach (int item in remainingID)
        {
            copy.Add(item);
        }

        copy.Remove(currentID);
        int target = copy[UnityEngine.Random.Range(0, copy.Count)];
        currentID = target;
        slot_flash.localPosition = slotList[GetSlotID(target)].localPosition;
        if (--_flashTimes <= 0)
        {
            DOVirtual.DelayedCall(0.5f, () => { slot_flash.gameObject.SetActive(false); Unlock(currentID); });
        }
        else
        {
            Singleton<Sound>.Instance.PlayEffect("select");
            // The recursion goes through DOVirtual delayed calls, not the stack, so the ten steps
            // are spread over time.
            DOVirtual.DelayedCall(0.2f, () => { Flash(remainingID, _flashTimes); });
        }
    }

    //Logic

    private int GetSlotID(int id)
    {
        // Example: on page 1, id 13 gives slot 4; an id from another page gives a slot outside 0
        // to 8.
        return id - (currentPage * 9);
    }

    private void GetNewItem(int id)
    {
        int slotID = GetSlotID(id);

        // From() makes the item grow from zero to its current scale, and the select marker stays
        // on until Show or OnTab clears it.
        slotList[slotID].Find("item").DOScale(Vector2.zero, 0.4f).From().SetEase(Ease.OutBack);
        slotList[slotID].Find("select").gameObject.SetActive(true);
    }

    //UI
    private void CheckPrice()
    {
        int unlockPrice = DataManager.GetPrice();
        price_text.text = unlockPrice.ToString();
        int coin = Saver.GetCoin();
        Debug.Log("Coin: " + coin);
        // When coins are short the button is disabled and shows the shortfall: price 500 with 320
        // coins shows LUnlockNeed followed by 180.
        if (coin< unlockPrice)
        {
            btn_buy.GetComponent<Button>().interactable = false;
            btn_buy.Find("text").GetComponent<TextMeshProUGUI>().text = Singleton<Localization>.Instance.LUnlockNeed+ (unlockPrice - coin).ToString();
        }
        else
        {
            btn_buy.GetComponent<Button>().interactable = true;
            btn_buy.Find("text").GetComponent<TextMeshProUGUI>().text = Singleton<Localization>.Instance.LGet;
        }
    }

    private void CheckAllDone()
    {
        // Counts owned items across all pages: page 0 hides the buy at 9 owned, page 1 at 18.
        if (Saver.GetItem().Count >= 9 * (currentPage + 1))
        {
            priceOBJ.gameObject.SetActive(false);
            btn_buy.gameObject.SetActive(false);
        }
        else
        {
            priceOBJ.gameObject.SetActive(true);
            btn_buy.gameObject.SetActive(true);
        }
    }

    private void CheckIsCurrentTab()
    {
        // OnTab runs this after CheckAllDone and it overrides it. Below nine owned, only page 0
        // may buy; from nine on, page 0's buy is hidden.
        int count = Saver.GetItem().Count;

        if (count < 9)
        {
            if (currentPage == 0)
            {
                //show pirce
                priceOBJ.gameObject.SetActive(true);
                btn_buy.gameObject.SetActive(true);
            }
            else
            {
                priceOBJ.gameObject.SetActive(false);
                btn_buy.gameObject.SetActive(false);
            }
        }
        else
        {
            // On page 1, CheckAllDone has already shown the buy, or hidden it once all 18 are owned.
            if (currentPage == 0)
            {
                priceOBJ.gameObject.SetActive(false);
                btn_buy.gameObject.SetActive(false);
            }
        }
    }

    //UI

    private void UseCoin()
    {
        // The balance is not checked here; the buy button is kept non-interactable by CheckPrice
        // when coins are short. The new total is written to both Saver and DataManager.Coin.
        int price = DataManager.GetPrice();
        int newValue = Saver.GetCoin() - price;
        Saver.SaveCoin(newValue);
        DataManager.Coin = newValue;
        UI.Instance.globalPage.UpdateCoin(0);
        Game.Instance.LogComsumeCoin(price);
    }

    public void OnTab(int tabID)
    {
        // Set first because CheckAllDone, CheckIsCurrentTab and every later GetSlotID call read
        // it.
        currentPage = tabID;
        CheckAllDone();
        CheckIsCurrentTab();

        ItemCamera.Instance.UpdateItems(tabID);

        Dictionary<int, string> ownedItems = Saver.GetItem();
        // A slot shows its item when the id it holds on this tab is owned; for example on tab 1,
        // slot 2 shows item 11.
        for (int i = 0; i < container.childCount; i++)
        {
            if (ownedItems.ContainsKey(i + tabID * 9))
            {
                container.GetChild(i).Find("item").gameObject.SetActive(true);
                container.GetChild(i).Find("question").gameObject.SetActive(false);
            }
            else
            {
                container.GetChild(i).Find("item").gameObject.SetActive(false);
                container.GetChild(i).Find("question").gameObject.SetActive(true);
            }
        }

        //change tab
        Transform tabs = transform.Find("Tabs");
        // The tab is found by name, so tab objects must be named "tab_0", "tab_1" and so on to
        // match tabID.
        Transform current = tabs.Find("tab_" + tabID);
        foreach (Transform child in tabs)
        {
            // Every tab is reset to the tinted 144 by 160 look; only the selected one turns white
            // and grows to a height of 180 over 0.2 seconds.
            child.GetComponent<Image>().color = new Color32(200, 220, 255, 255);
            child.GetComponent<RectTransform>().sizeDelta = new Vector2(144, 160);
        }

        current.GetComponent<Image>().color = Color.white;
        current.GetComponent<RectTransform>().DOSizeDelta(new Vector2(144, 180), 0.2f);

        foreach (Transform child in container)
        {
            child.Find("select").gameObject.SetActive(false);

            child.localScale = Vector2.zero;
            Sequence s = DOTween.Sequence();
            // Slots pop back in with a random 0 to 0.2-second delay each.
            s.Append(child.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack).SetDelay(UnityEngine.Random.Range(0.0f, 0.2f)));
        }
    }

    public void OnVideoAD()
    {
        // In Chinese, freeAdName is set to Shop before the JavaScript video is requested, so
        // ES_VideoAdBack sends the reward back to this page.
        if (Singleton<Localization>.Instance.language == Language.Chinese)
        {
            UI.Instance.freeAdName = FreeAdName.Shop;
            Saver.CallJavaScripts("ShowVideo", "free");
        }
        else
        {
            Game.Instance.ShowVideoADFreeCoin();
        }
    }

    void Update()
    {
       

        // Outside English, btn_ad follows IsVideoAvailable every frame while IsShowFreeAd is true;
        // when it is false the button keeps its last state.
        if(Singleton<Localization>.Instance.language == Language.English)
        {
            return;
        }

        if (Singleton<UI>.Instance.IsShowFreeAd)
        {
            if (UI.Instance.IsVideoAvailable)
            {
                btn_ad.SetActive(true);
            }
            else
            {
                btn_ad.SetActive(false);
            }
        }
    }

    public void OnFinishVideoAD()
    {
        // UI calls this for E_OnFinishVideoFreeCoin, and for ES_VideoAdBack "free" when freeAdName
        // is Shop.
        CheckPrice();
        FreeCoinFeedback();
    }


    private void FreeCoinFeedback()
    {
        // Nothing here adds coins; the 100 only sets the effect and the log. CheckPrice runs again
        // 2 seconds later, and the ad button shrinks away after 1.3 seconds.
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", UI.Instance.globalPage.coinImage, btn_ad.transform, 100);

        DOVirtual.DelayedCall(2.0f, () => { CheckPrice(); });
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(btn_ad.transform));

        Game.Instance.LogADFreeCoins(100);
    }
}
