using System;
using System.IO;
using TMPro;
using UnityEngine;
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

    protected void Start(string language = "English", bool android = false, bool offline = false)
    {
        Console.SetOut(log);
        PlayerPrefs.path = Prefs;
        // A new run of the program starts with the static classes' fields as their initializers set them.
        typeof(DataManager).TypeInitializer.Invoke(null, null);
        typeof(EventManager).TypeInitializer.Invoke(null, null);
        Host.Start(language, android, offline, Prefs);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) Host.Command(c);
    }

    protected string Log => log.ToString();

    protected static GameObject Object(string path) => EngineLoop.Find(path);

    protected static bool Shown(string path) => Object(path).activeInHierarchy;

    protected static string Text(string path) => Object(path).GetComponent<TMP_Text>().text;

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Prefs);
    }
}
