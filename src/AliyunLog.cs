/*
 * The enums name the reported events. AliyunLog's methods turn each event into one Debug.Log line
 * with its values and the current level appended.
 */
using UnityEngine;

// The Aliyun cloud log service is not rebuilt: each record is written to the log with Debug.Log.
public enum EMLoginState { startgame, opengame, exitgame }
public enum EMLevelState { enter, win, retry }
public enum EMADType { video, insertads }
public enum EMAdLocaltion { freecoin, freefivecoin, win }
public enum EMADState { exposure, click, reward, show, adsloading, close, over }
public enum EMPropsType { useprops, getprops }
public enum EMPropsGetLocaltion { none, levegain, freefivecoin, freecoin }

public class AliyunLog : Singleton<AliyunLog>
{
    public void UserdataLog(EMLoginState state)
    {
        Write("user " + state, "");
    }

    public void LevelLog(EMLevelState state, int seconds, int moves)
    {
        Write("level " + state, " seconds=" + seconds + " moves=" + moves);
    }

    public void AdsLog(EMADType type, EMAdLocaltion place, EMADState state)
    {
        Write("ads " + type + " " + place + " " + state, "");
    }

    public void PropLog(EMPropsType type, EMPropsGetLocaltion place, int amount, int count)
    {
        Write("props " + type + " " + place, " amount=" + amount + " count=" + count);
    }

    void Write(string evt, string values)
    {
        // The level is read through DataManager from PlayerPrefs on every write. For example,
        // LevelLog(win, 40, 12) on level 3 logs "AliyunLog: level win level=3 seconds=40
        // moves=12".
        Debug.Log("AliyunLog: " + evt + " level=" + DataManager.Level + values);
    }
}
