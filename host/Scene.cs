/*
 * Builds the whole object tree in code before the engine starts. That covers the Game object
 * carrying every manager singleton, the player, the item cameras, the HUD, and the UI canvas with
 * its pages, panels and buttons. Make, Add, Page, Panel and Button give each object a
 * RectTransform, parent it and return what the next call needs. Buttons get their onClick
 * listeners at build time, so each page script must be assigned before its methods are bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene as a scene file would hold it: the objects the scripts look up, named as their Find
/// calls name them, public fields assigned and every button's onClick joined to its handler.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Every object gets a RectTransform ahead of the requested components. SetParent with false
    /// keeps local position, rotation and scale as they are.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();

    static TMP_Text Label(string name, Transform parent) => Add<TextMeshProUGUI>(name, parent);

    /// <summary>
    /// Each page gets its script plus a CanvasGroup. The script comes back through out and the
    /// transform as the return value, for adding children.
    /// </summary>
    static Transform Page<T>(string name, Transform parent, out T page) where T : Component
    {
        var go = Make(name, parent, typeof(T), typeof(CanvasGroup));
        page = go.GetComponent<T>();
        return go.transform;
    }

    /// <summary>
    /// The panel starts hidden and the method returns its "Mainboard" child. Callers therefore add
    /// children under Mainboard, while showing the panel means activating the parent.
    /// </summary>
    static Transform Panel(string name, Transform parent, bool canvasGroup = false)
    {
        var panel = canvasGroup ? Make(name, parent, typeof(CanvasGroup)) : Make(name, parent);
        panel.SetActive(false);
        return Make("Mainboard", panel.transform).transform;
    }

    static Transform Button(string name, Transform parent, UnityAction onClick)
    {
        var go = Make(name, parent, typeof(Image), typeof(Button), typeof(ButtonAnimation));
        // A null handler leaves the button without a listener, as for btn_ok.
        if (onClick != null) go.GetComponent<Button>().onClick.AddListener(onClick);
        return go.transform;
    }

    /// <summary>A sound button: its art and the icon child "image" that OnSound and OnClickSound swap.</summary>
    static void SoundButton(Transform parent, Action<Transform> onClick)
    {
        Transform b = null;
        // b is declared first so the lambda captures the variable and reads the transform when
        // clicked, after it has been assigned.
        b = Button("btn_sound", parent, () => onClick(b));
        Add<Image>("image", b);
    }

    public static void Build()
    {
        // All the managers share one object, so each singleton's Awake sets its Instance from the
        // same GameObject.
        var game = new GameObject("Game", typeof(Game), typeof(Timer), typeof(Sound), typeof(Localization), typeof(LevelManager),
            typeof(GridManager), typeof(VFXManager), typeof(AliyunLog), typeof(SDKInteractive), typeof(SwipeManager), typeof(Utilities)).GetComponent<Game>();
        game.itemList = new List<ItemDataBase>();
        new GameObject("Main Camera", typeof(Camera)).transform.position = new Vector3(2, -2, -10);

        var player = new GameObject("Player", typeof(Player));
        new GameObject("mesh", typeof(Animator), typeof(MeshFilter)).transform.SetParent(player.transform);
        game.player = player.GetComponent<Player>();

        var itemCamera = new GameObject("ItemCamera", typeof(ItemCamera)).transform;
        // The single preview mesh that ItemCamera is given sits directly under ItemCamera.
        itemCamera.GetComponent<ItemCamera>().item = new GameObject("item", typeof(MeshFilter)).transform;
        itemCamera.GetComponent<ItemCamera>().item.SetParent(itemCamera);
        var cameras = new GameObject("Cameras").transform;
        cameras.SetParent(itemCamera);
        // The "Cameras" group is hidden. Below, nine children Camera0 to Camera8 each hold
        // Container/item.
        cameras.gameObject.SetActive(false);
        for (int i = 0; i < 9; i++)
        {
            var container = new GameObject("Container").transform;
            container.SetParent(new GameObject("Camera" + i).transform);
            container.parent.SetParent(cameras);
            new GameObject("item", typeof(MeshFilter)).transform.SetParent(container);
        }

        var hud = new GameObject("HUD", typeof(RectTransform), typeof(HUD)).GetComponent<HUD>();
        hud.health = Add<Text>("health", hud.transform);
        hud.fill = Add<Image>("fill", hud.transform);

        var ui = new GameObject("UI", typeof(RectTransform), typeof(Canvas), typeof(UI), typeof(UIBase)).GetComponent<UI>();
        ((RectTransform)ui.transform).sizeDelta = new Vector2(1080, 1920);
        var root = ui.transform;
        Make("LOGO", root, typeof(Image)).SetActive(false);

        // Page fills ui.startPage before the next lines use it. A method group binds to the
        // instance at that moment, so swapping the order would throw on null.
        var start = Page("StartPage", root, out ui.startPage);
        Add<Image>("bg", start);
        Button("btn_start", start, ui.StartGame);
        Button("btn_policy", start, ui.startPage.OpenPolicyPage);

        var inGame = Page("InGamePage", root, out ui.inGamePage);
        var level = Make("Level", inGame, typeof(HorizontalLayoutGroup)).transform;
        ui.currentLevelText = Label("current", level);
        ui.nextLevelText = Label("next", level);
        ui.progressBar = Add<Image>("progress", inGame);
        ui.progressText = Label("text", ui.progressBar.transform);
        Button("btn_pause", inGame, ui.inGamePage.PauseGame);
        Button("btn_freeCion", inGame, ui.inGamePage.OnClickFreeAD);
        // The in-game pause panel has a CanvasGroup and returns its Mainboard, which receives the
        // resume, restart and sound buttons.
        var pause = Panel("PanelPause", inGame, true);
        Button("btn_resume", pause, ui.inGamePage.ResumeGame);
        Button("btn_restart", pause, ui.inGamePage.Restart);
        SoundButton(pause, ui.inGamePage.OnSound);

        var win = Page("WinPage", root, out ui.winPage);
        Label("text", Make("banner", win).transform);
        Button("btn_next_level", win, ui.winPage.NextLevel);
        // The shop button gets an "pip" image child.
        Make("pip", Button("btn_shop", win, ui.OpenShop), typeof(Image));
        // Both collect buttons hold Container/text, a label inside a plain holder.
        Label("text", Make("Container", Button("btn_collect", win, ui.winPage.OnCollect)).transform);
        Label("text", Make("Container", Button("btn_collect_ad", win, ui.winPage.OnCollectAD)).transform);
        // "Guonei" groups the extra buttons and three hidden panels under the win page.
        var guonei = Make("Guonei", win).transform;
        var extras = Make("Container", guonei).transform;
        Button("btn_freeCion", extras, ui.winPage.OnClickFreeVideo);
        Button("btn_gift", extras, ui.winPage.OnGift);
        Button("btn_rate", extras, ui.winPage.OnRate);
        Button("btn_share", extras, ui.winPage.OnShare);
        Button("btn_setting", extras, ui.winPage.OnClickPause);
        var popup = Panel("Popup", guonei);
        foreach (var name in new[] { "title", "text", "countdown" }) Label(name, popup);
        // btn_ok has no listener here, only a text label child.
        Label("text", Button("btn_ok", popup, null));
        Button("btn_close", popup, ui.winPage.OnClosePopup);
        // This second "PanelPause" differs from the in-game one by its parent and by having no
        // CanvasGroup.
        var settings = Panel("PanelPause", guonei);
        SoundButton(settings, ui.winPage.OnClickSound);
        Button("btn_aboutUs", settings, ui.winPage.OnClickAboutUs);
        Button("btn_close", settings, ui.winPage.OnClickSettingClose);
        var about = Panel("PanelAboutUs", guonei);
        Label("txt_version", about);
        Button("btn_qq", about, ui.winPage.SkipQQChat);
        Button("btn_close", about, ui.winPage.OnClickAboutUsClose);

        var global = Make("GlobalPage", root, typeof(GlobalPage)).transform;
        ui.globalPage = global.GetComponent<GlobalPage>();
        var coin = Make("Coin", global).transform;
        Add<Image>("image", coin);
        ui.globalPage.coin = Label("text", coin);

        var shop = Page("ShopPage", root, out ui.shopPage);
        // The shop page starts hidden.
        shop.gameObject.SetActive(false);
        var board = Make("Mainboard", shop).transform;
        var slots = Make("Container", board).transform;
        for (int i = 0; i < 9; i++)
        {
            var slot = Make("slot" + i, slots).transform;
            // Lays the slots out on a 3×3 grid 200 apart. Slot 0 sits at (-200, 200), slot 4 at
            // (0, 0) and slot 8 at (200, -200).
            slot.localPosition = new Vector3(i % 3 * 200 - 200, 200 - i / 3 * 200, 0);
            foreach (var name in new[] { "item", "question", "select" }) Make(name, slot, typeof(Image));
        }
        Make("slot_flash", board, typeof(Image)).SetActive(false);
        var buy = Button("btn_buy", Make("btns", board).transform, ui.shopPage.UnlockRandom);
        Label("text", Make("Price", buy).transform);
        Label("text", buy);
        Button("btn_close", board, ui.CloseShop);
        // The btn_ad object is kept on the shop page itself.
        ui.shopPage.btn_ad = Button("btn_ad", board, ui.shopPage.OnVideoAD).gameObject;
        var tabs = Make("Tabs", shop).transform;
        for (int i = 0; i < 2; i++)
        {
            // The copy gives each lambda its own index, 0 or 1. Capturing i would make both tabs
            // pass 2 after the loop ends.
            int tab = i;
            Button("tab_" + i, tabs, () => ui.shopPage.OnTab(tab));
        }

        // The mask is added last, so it is the last sibling under the canvas. Its colour starts
        // fully transparent.
        ui.mask = Add<Image>("mask", root);
        ui.mask.color = new Color(0, 0, 0, 0);
    }
}
