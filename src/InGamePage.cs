/*
 * Runs the in-game page and its pause panel. Showing and hiding fade the whole page, while pausing
 * and resuming pair Game calls with a panel fade and a background volume change. A sound button
 * toggles and saves both volumes. The free-coin button logic and the JavaScript ad calls are
 * skipped when the language is Chinese.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class InGamePage : BaseUI {

    public void Show()
    {
        FadeInCanvasGroup();//整个父物体主界面
        if(Localization.Instance.language==Language.Chinese)
        {
            return;
        }
        // On Android the free-coin button starts hidden and the check request is sent; Update
        // shows the button again once UI reports a video.
        if (Application.platform == RuntimePlatform.Android)
        {
            btn_freeCion.SetActive(false);
            Saver.CallJavaScripts("CheckHasAwardAds", "free");
        }
       
    }

    public void Hide()
    {
        FadeOutCanvasGroup();//整个父物体主界面
    }

    void Start()
    {
        // Start sets the volume opposite to the saved state because OnSound flips it. A saved true
        // gives 0 here, which OnSound turns to 1 and saves as true again.
        if(Saver.GetSoundState())
        {
            Sound.Instance.EffectVolume = 0;
        }
        else
        {
            Sound.Instance.EffectVolume =1;
        }
        OnSound(transform.Find("PanelPause/Mainboard/btn_sound"));
        gameObject.SetActive(false);
        btn_freeCion = transform.Find("btn_freeCion").gameObject;
    }

    public void Restart()
    {
        Transform panelPause = transform.Find("PanelPause");
        FadeOutCanvasGroup(panelPause, 0.3f);
        Game.Instance.RestartGame();
        Hide();
    }

    public void OnSound(Transform t)
    {
        var spriteAtlas = Resources.Load<SpriteAtlas>(Consts.Path_Atlas + "BaseUI");
        // Effect volume 1 counts as sound on, so this branch mutes both volumes. Any other value,
        // including 0, turns both to full.
        if (Sound.Instance.EffectVolume == 1)
        {
            t.GetComponent<Image>().sprite = spriteAtlas.GetSprite("button_grey");
            t.Find("image").GetComponent<Image>().sprite = spriteAtlas.GetSprite("sound_off");
            Sound.Instance.EffectVolume = 0f;
            Sound.Instance.BgVolume = 0f;
            Saver.SaveSoundState(false);
        }
        else
        {
            t.GetComponent<Image>().sprite = spriteAtlas.GetSprite("button_blue");
            t.Find("image").GetComponent<Image>().sprite = spriteAtlas.GetSprite("sound_on");
            Sound.Instance.EffectVolume = 1f;
            Sound.Instance.BgVolume = 1f;
            Saver.SaveSoundState(true);
        }
    }

    public void PauseGame()
    {
        // Background volume drops to 0.4 during a pause only when it is not muted, and ResumeGame
        // restores it to 1 under the same check, so a muted game stays at 0.
        if(Sound.Instance.BgVolume!=0)
        {
            Sound.Instance.BgVolume = 0.4f;
        }
        Transform panelPause = transform.Find("PanelPause");
        Game.Instance.PauseGame();
        FadeInCanvasGroup(panelPause, 0.3f);
        if(Localization.Instance.language==Language.Chinese)
        {
            return;
        }
        Saver.CallJavaScripts("ShowInterstitial","setting");

    }

    public void ResumeGame()
    {
        if (Sound.Instance.BgVolume != 0)
        {
            Sound.Instance.BgVolume = 1f;
        }
        Transform panelPause = transform.Find("PanelPause");
        Game.Instance.ResumeGame();
        FadeOutCanvasGroup(panelPause, 0.3f);
    }
    GameObject btn_freeCion;
    void Update()
    {
        if (Localization.Instance.language == Language.Chinese)
        {
            return;
        }
      
        // While IsShowFreeAd is false, the button keeps whatever state it last had.
        if (UI.Instance.IsShowFreeAd)//判断可以获取广告币
        {
            if (UI.Instance.IsVideoAvailable)
            {
                btn_freeCion.SetActive(true);
            }
            else
            {
                btn_freeCion.SetActive(false);
            }
        }
     
    }


    public void OnClickFreeAD()
    {
        UI.Instance.freeAdName = FreeAdName.Gameing;
        Saver.CallJavaScripts("ShowVideo", "free");
    }

    public void ShopAdCallBack()
    {
        VFXManager.Instance.PlayUIMovingVFX("coin_moving", UI.Instance.globalPage.coinImage, btn_freeCion.transform,100);
        StartCoroutine(UI.Instance.CloseBtnEffect(btn_freeCion.transform));

    }
}
