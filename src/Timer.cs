/*
 * Keeps a game clock that RegisterTime advances by one each second. It rolls a saved update time
 * forward in whole steps of Consts.oneday_stamp and resyncs the clock when the app returns from
 * the background. The gap between leaving and returning decides whether a pending share fires
 * ES_ShareBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Timer : Singleton<Timer>
{

    long m_GameTime;
    public long GameTime { get { return m_GameTime; } set { m_GameTime = value; } }
    long updateTime;

    bool m_IsBackstage;
    long exitAppTime;
    long enterAppTime;
 
   public bool IsBackstage
    {
        get {
            // Both times start at 0, so this stays false until a pause and a resume have both been
            // recorded; its units are those of Saver.GetNowTime.
            if ((enterAppTime-exitAppTime)>=5)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        updateTime = long.Parse(Saver.GetUpdateTime());
        StartCoroutine(RegisterTime());
    }
    
  
    //用来计数每一次打开多久
    IEnumerator RegisterTime()
    {
        while (true)
        {
            m_GameTime++;
            if (m_GameTime >= updateTime)
            {
                // k counts the whole steps already passed, so updateTime lands on the first
                // boundary beyond the clock. With updateTime 1000, clock 1250 and a step of 100, k
                // is 2 and updateTime becomes 1300.
                long k = (m_GameTime - updateTime) / Consts.oneday_stamp;
                updateTime += Consts.oneday_stamp * (k + 1);
                Saver.SetUpdateTime(updateTime.ToString());
                Saver.SetFirstShare(0);

                if (Saver.IsFirstTimeLogin())
                {
                    PlayerPrefs.SetString("IsFirstTimeLogin", m_GameTime.ToString());
                    PlayerPrefs.SetString("GiftCanGetTime", updateTime.ToString());
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        //离开游戏
        if (pauseStatus)
        {
            Debug.Log("-------离开游戏   :" );
            AliyunLog.Instance.UserdataLog(EMLoginState.exitgame);
            exitAppTime = Saver.GetNowTime();
        }
        else//进入游戏
        {
            Debug.Log("----进入游戏   :" );

           
            if (Application.internetReachability==NetworkReachability.NotReachable)
            {
                Debug.Log("没有网络  :");
                //没有网络
                m_GameTime = Saver.GetNowTime();
            }
            else
            {
                Debug.Log("有网络  :");
                

                if (Application.platform == RuntimePlatform.Android)
                {
                    // Here m_GameTime is left as it is; SDKInteractive.TimeBack is the shown path
                    // that sets GameTime from a string.
                    Saver.CallJavaScripts("GetTime");
                }
                else
                {
                    m_GameTime = Saver.GetNowTime();
                }
                
               
            }
            AliyunLog.Instance.UserdataLog(EMLoginState.opengame);
            enterAppTime = Saver.GetNowTime();

           
            if (Saver.GetIsClickShare())
            {
               

                if (IsBackstage&& Saver.GetFirstShare())
                {
                    Singleton<UI>.Instance.EventHandler("ES_ShareBack");
                    Saver.SetFirstShare(1);
                }
                // The click flag clears whether or not the event fired, so each share click is
                // judged against one return only.
                Saver.SetIsClickShare(0);
            }

        }
    }
}
