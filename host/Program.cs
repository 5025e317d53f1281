/*
 * Reads the command-line options, starts a run, then passes each line of standard input to Command
 * until input ends. Start has to come first: it resets the engine loop, sets the platform,
 * language, network reachability and prefs file, builds the scene and runs one frame. Each command
 * then turns into simulated input, direct calls or a number of frames on EngineLoop. A failing
 * command prints its error, and the loop reads the next line.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. It builds the scene, runs its frames and takes the player's
/// commands from standard input (README.md lists them).
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        // Returns the word after the first occurrence of name, or fallback when the name is
        // missing or is the last word. For example, "--lang Chinese" gives "Chinese".
        string Option(string name, string fallback) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? fallback;
        // --android and --offline are plain flags that are either present or absent. An unknown
        // --lang value throws in Start, which is outside the try, so the program ends.
        Start(Option("--lang", "English"), args.Contains("--android"), args.Contains("--offline"), Option("--prefs", "playerprefs.txt"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                // Methods called through reflection by send wrap their exceptions in
                // TargetInvocationException, so the inner exception is printed to show the game's
                // own error.
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e));
            }
        }
    }

    /// <summary>A new run of the program: the engine reset, the machine's settings, the scene built and started.</summary>
    public static void Start(string language, bool android, bool offline, string prefs)
    {
        EngineLoop.Reset();
        // Parsed ignoring case, so "chinese" matches SystemLanguage.Chinese.
        Application.systemLanguage = Enum.Parse<SystemLanguage>(language, true);
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayerPrefs.path = Path.GetFullPath(prefs);
        Scene.Build();
        EngineLoop.Start();
        // One frame runs here, so the scene has updated once before the first command is read.
        EngineLoop.Frame();
    }

    public static void Command(string line)
    {
        // Runs of spaces collapse into one split. A command with a missing argument throws
        // IndexOutOfRangeException, which Main reports.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "click": Click(Object(words[1])); break;
            case "swipe": Swipe(words[1]); break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                EngineLoop.Frame();
                break;
            case "send": Send(Object(words[1]), words[2], words.Skip(3).ToArray()); break;
            case "wait":
                // Seconds become a rounded frame count. With a step of 0.02, "wait 0.5" runs 25
                // frames. Zero or a negative time runs none.
                for (int i = (int)Math.Round(float.Parse(words[1]) / Time.Step); i > 0; i--) EngineLoop.Frame();
                break;
            // With no path, null is passed to Picture.
            case "show": Console.Write(EngineLoop.Picture(words.Length > 1 ? Object(words[1]).transform : null)); break;
            case "pause": EngineLoop.Pause(true); break;
            case "resume": EngineLoop.Pause(false); break;
            // Any unknown command prints this usage line.
            default: Console.WriteLine("commands: click PATH, swipe left|right|up|down, key NAME, send PATH METHOD [ARG...], wait SECONDS, show [PATH], pause, resume"); break;
        }
    }

    static GameObject Object(string path) => EngineLoop.Find(path) ?? throw new ArgumentException("no object " + path);

    /// <summary>A press and release: the EventTrigger handlers, then the Button's onClick if it is interactable.</summary>
    static void Click(GameObject go)
    {
        // A click on an object that is inactive in the hierarchy is an error, not a silent no-op.
        if (!go.activeInHierarchy) throw new InvalidOperationException(go.name + " is not shown");
        var trigger = go.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            // The trigger handlers fire in the order down, exit, click, each with a new empty
            // PointerEventData.
            trigger.OnPointerDown(new PointerEventData());
            trigger.OnPointerExit(new PointerEventData());
            trigger.OnPointerClick(new PointerEventData());
        }
        var button = go.GetComponent<Button>();
        // A button that is not interactable skips onClick, but its EventTrigger handlers above
        // have still run.
        if (button != null && button.interactable) button.onClick.Invoke();
    }

    /// <summary>A drag of 300 pixels from the middle of the screen over five frames.</summary>
    static void Swipe(string direction)
    {
        // Each step is 100 pixels. Three steps give the 300-pixel drag, and press, three moves and
        // release make the five frames.
        var step = direction switch { "left" => new Vector3(-100, 0), "right" => new Vector3(100, 0), "up" => new Vector3(0, 100), "down" => new Vector3(0, -100), _ => throw new ArgumentException(direction) };
        // (540, 960) is the middle of the 1080×1920 canvas that Scene sets on the UI.
        Input.mousePosition = new Vector3(540, 960);
        Input.SetMouse(true);
        // This press frame lets SwipeManager see GetMouseButtonDown and record the start point.
        EngineLoop.Frame();
        for (int i = 0; i < 3; i++)
        {
            Input.mousePosition += step;
            EngineLoop.Frame();
        }
        Input.SetMouse(false);
        // On the release frame SwipeManager compares the 300-pixel offset with its 50-pixel
        // minimum and sets one direction flag.
        EngineLoop.Frame();
    }

    /// <summary>Calls the method on the object's components, as the native side's UnitySendMessage does.</summary>
    static void Send(GameObject go, string method, string[] args)
    {
        foreach (var c in go.GetComponents<MonoBehaviour>())
        {
            // On each component, takes the first method, public or not, with this name and this
            // argument count. Components without such a method are skipped, and every component
            // that has one is called.
            var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            // A Transform parameter takes its argument as an object path to look up. Any other
            // parameter is converted from the string, so "3" becomes 3 for an int.
            m?.Invoke(c, m.GetParameters().Select((p, i) => p.ParameterType == typeof(Transform) ? Object(args[i]).transform : Convert.ChangeType(args[i], p.ParameterType)).ToArray());
        }
    }
}
