/*
 * Reads and writes each saved value under its own PlayerPrefs key, with a default for a missing
 * key. Flags are stored as int 0 or 1 and read back as bool. Items are packed into a single
 * string. Time helpers and a bridge to Android activity methods sit here as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Saver
{
    public static int GetCoin()
    {
        // A new save starts with 0 coins.
        return PlayerPrefs.GetInt("Coin", 0);
    }

    public static void SaveCoin(int coin)
    {
        PlayerPrefs.SetInt("Coin", coin);
    }

    // Owned items are kept as "id:name" pairs joined by commas, e.g. "0:apple,3:grape".
    public static Dictionary<int, string> GetItem()
    {
        Dictionary<int, string> items = new Dictionary<int, string>();
        foreach (string pair in PlayerPrefs.GetString("Items", "").Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = pair.IndexOf(':');
            // Splits each pair at its first ':' only, so a name may contain ':'. A pair without
            // ':' gives -1, and Substring then throws. With a repeated id, the later pair wins.
            items[int.Parse(pair.Substring(0, i))] = pair.Substring(i + 1);
        }
        return items;
    }

    public static void SaveItem(Dictionary<int, string> items)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<int, string> item in items)
        {
            // A name containing ',' would be split into two pairs when read back.
            pairs.Add(item.Key + ":" + item.Value);
        }
        PlayerPrefs.SetString("Items", string.Join(",", pairs));
    }

    public static int GetLevel()
    {
        // Defaults to level 1, which LevelManager maps to index 0.
        return PlayerPrefs.GetInt("Level", 1);
    }

    public static void SaveLevel(int level)
    {
        PlayerPrefs.SetInt("Level", level);
    }

    public static string GetUpdateTime()
    {
        // With no saved time, the current Unix seconds come back as a string.
        return PlayerPrefs.GetString("UpdateTime", GetNowTime().ToString());
    }

    public static void SetUpdateTime(string time)
    {
        PlayerPrefs.SetString("UpdateTime", time);
    }

    // 0 means today's share reward is still to be claimed.
    public static bool GetFirstShare()
    {
        return PlayerPrefs.GetInt("FirstShare", 0) == 0;
    }

    public static void SetFirstShare(int value)
    {
        PlayerPrefs.SetInt("FirstShare", value);
    }

    public static bool IsFirstTimeLogin()
    {
        // This flag is kept as the string "0", unlike the int flags, and this class has no setter
        // for it.
        return PlayerPrefs.GetString("IsFirstTimeLogin", "0") == "0";
    }

    public static long GetNowTime()
    {
        // Whole seconds since the Unix epoch, UTC.
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static bool GetIsClickShare()
    {
        return PlayerPrefs.GetInt("IsClickShare", 0) == 1;
    }

    public static void SetIsClickShare(int value)
    {
        PlayerPrefs.SetInt("IsClickShare", value);
    }

    public static bool GetSoundState()
    {
        // Sound is on by default.
        return PlayerPrefs.GetInt("SoundState", 1) == 1;
    }

    public static void SaveSoundState(bool on)
    {
        PlayerPrefs.SetInt("SoundState", on ? 1 : 0);
    }

    public static bool GetIsGetGift()
    {
        return PlayerPrefs.GetInt("IsGetGift", 0) == 1;
    }

    public static void SetIsGetGift(int value)
    {
        PlayerPrefs.SetInt("IsGetGift", value);
    }

    public static bool GetIsComment()
    {
        return PlayerPrefs.GetInt("IsComment", 0) == 1;
    }

    public static void SetIsComment(int value)
    {
        PlayerPrefs.SetInt("IsComment", value);
    }

    public static string TimeCycle(long seconds)
    {
        // For example, 3725 s gives 1, 62 % 60 = 2 and 5, so "01:02:05". Hours do not wrap, so
        // 90000 gives "25:00:00".
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    public static void CallJavaScripts(string method, string arg = null)
    {
        // Only on Android is a method called on the current activity through JNI. Elsewhere the
        // call is only logged.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (arg == null)
            {
                // A null argument calls the method with no parameters; otherwise it passes one
                // string.
                jo.Call(method);
            }
            else
            {
                jo.Call(method, arg);
            }
        }
        else
        {
            Debug.Log("CallJavaScripts: " + method + " " + arg);
        }
    }
}
