using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh through the host, on a new PlayerPrefs file, with the log
/// captured.
/// </summary>
public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    protected readonly string Prefs = Path.GetTempFileName();

    protected void Start(string language = "English", bool android = false, bool offline = false, int coins = 0)
    {
        Console.SetOut(log);
        PlayerPrefs.path = Prefs;
        if (coins > 0) PlayerPrefs.SetInt("Coin", coins);
        // A new run of the program: the static classes start again as their first use sets them up.
        DataManager.Coin = Saver.GetCoin();
        typeof(EventManager).GetField("events", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Dictionary<string, UnityEvent>());
        Host.Start(language, android, offline, Prefs);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) Host.Command(c);
    }

    protected string Log => log.ToString();

    protected int Count(string text) => Regex.Matches(Log, Regex.Escape(text)).Count;

    /// <summary>The swipes that clear level 1, and the wait for its win page.</summary>
    protected static readonly string[] Level1 = { "wait 1", "swipe right", "wait 1", "swipe down", "wait 1", "swipe right", "wait 2" };

    /// <summary>Plays level 1 from the start page to its win page.</summary>
    protected static void Win()
    {
        Do("click UI/StartPage/btn_start");
        Do(Level1);
    }

    protected static GameObject Object(string path) => EngineLoop.Find(path);

    protected static bool Shown(string path) => Object(path).activeInHierarchy;

    protected static string Text(string path) => Object(path).GetComponent<TMP_Text>().text;

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Prefs);
    }
}
