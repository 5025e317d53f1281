/*
 * Turns each public call into a UI event. Most handlers log and forward to UI.EventHandler under
 * an "ES_" event name, passing any string argument as EvtArgs.date. TimeBack instead sets
 * Timer.GameTime, and CloseBannerEvent calls UI.PlayerCloseBanner directly.
 */
using UnityEngine;

public class SDKInteractive : MonoBehaviour
{
    //广告事件处理
    public void OpenAboutUs()
    {
        Debug.Log("-------------Open About Us");
        Singleton<UI>.Instance.EventHandler("ES_OpenAboutUs");
    }

    public void ShowComment()
    {
        Singleton<UI>.Instance.EventHandler("ES_ShowComment");
        Debug.Log("-----------Show good Comment");
    }

    public void CommentBack()
    {
        Debug.Log("-----------Comment Back ,good Comment Award  :" );
        Singleton<UI>.Instance.EventHandler("ES_CommentBack");
    }

    public void OpenShare()
    {
        Debug.Log("-------------ES_Open  Share");
        Singleton<UI>.Instance.EventHandler("ES_OpenShare");
    }

    public void GameLinkBack(string customParams)
    {
        Debug.Log("-------------GameLinkBack  :" + customParams);
        // The payload is passed on as the raw string, not parsed.
        Singleton<UI>.Instance.EventHandler("ES_GameLinkBack",new EvtArgs{date=customParams});
    }

    public void HasVideo(string sAresAdEventStr)
    {
        Debug.Log("----------------------------Has Video" + sAresAdEventStr);
        Singleton<UI>.Instance.EventHandler("ES_HasVideoAd", new EvtArgs { date = sAresAdEventStr });
    }

    public void NoAwardAds(string sAresAdEventStr)
    {
        Singleton<UI>.Instance.EventHandler("ES_NoFreeAds", new EvtArgs { date = sAresAdEventStr });

        Debug.Log("----------------------------No AwardAds" + sAresAdEventStr);
    }

    public void VideoBack(string sAresAdEventStr)
    {
        Debug.Log("----------------------------Video  Back   :" + sAresAdEventStr);
        Singleton<UI>.Instance.EventHandler("ES_VideoAdBack", new EvtArgs { date = sAresAdEventStr });



    }

    public void TimeBack(string time)
    {
       
        Debug.Log("-----TimeBack  :" + time);
        // long.Parse throws on null or non-numeric text, leaving GameTime unchanged. On success
        // this replaces the counter that Timer's RegisterTime adds one to each second.
        Singleton<Timer>.Instance.GameTime =long.Parse(time);
    }

    public void VersionName(string version)
    {
      
        Debug.Log("-----VersionName  :" + version);
        Singleton<UI>.Instance.EventHandler("ES_VersionName", new EvtArgs { date = version });
    }


    public void CloseBannerEvent()
    {
        Singleton<UI>.Instance.PlayerCloseBanner();

    }





   

}
