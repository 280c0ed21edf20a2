// The host: plays the engine's and the phone's part. It loads the splash, runs frames in real time
// (60 a second) and reads one command a line from standard input until its end or Application.Quit.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// Restarted at each frame to time the engine's work, so the sleep can top the frame up to 1/60
    /// s.
    /// </summary>
    static readonly Stopwatch clock = new Stopwatch();

    public static void Main()
    {
        Start();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>A fresh start on the splash scene.</summary>
    public static void Start()
    {
        Scenes.Register();
        EngineHost.Reset();
        SceneManager.LoadScene("splash");
        Frames(1);
    }

    /// <summary>Frames at 60 a second of real time: the level timer is a real stopwatch.</summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
        {
            clock.Restart();
            EngineHost.Frame();
            // A frame that took longer than its share gives zero or less and no sleep, so slow
            // frames are not made up; a frame of 5 ms sleeps 11 ms, since 16.67 − 5 truncates to
            // 11.
            int left = (int)(EngineHost.FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (left > 0) Thread.Sleep(left);
        }
    }

    public static void Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // The argument is the rest of the trimmed line after the command word, so a name with
        // spaces stays whole: "tap Main Camera" gives "Main Camera".
        string arg = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
        switch (w[0])
        {
            case "tap":
                // A tap presses, runs one frame so the press is seen, then releases; when the
                // press reaches nothing, the frame and the release are skipped.
                if (Touch(arg, true)) { Frames(1); Touch(arg, false); }
                break;
            case "down":
            case "up":
                Touch(arg, w[0] == "down");
                break;
            case "key":
            case "keydown":
            case "keyup":
                if (!Enum.TryParse(arg, out KeyCode key)) { Console.WriteLine("no key named " + arg); break; }
                EngineHost.Key(key, w[0] != "keyup");
                // key presses and releases around a single frame, while keydown and keyup leave
                // the key held, or free it, for later commands.
                if (w[0] == "key") { Frames(1); EngineHost.Key(key, false); }
                break;
            case "touch":
                if (w.Length < 4 || !Enum.TryParse(w[1], true, out TouchPhase phase)) { Console.WriteLine("touch began|moved|ended X Y"); break; }
                EngineHost.ScreenTouch(phase, Number(w[2]), Number(w[3]));
                break;
            case "exit":
                // GameObject.Find sees only active objects, so an inactive trigger or other object
                // also ends in this message.
                if (w.Length < 3 || !EngineHost.TriggerExit(GameObject.Find(w[1]), GameObject.Find(w[2]))) Console.WriteLine("no active trigger and object " + string.Join(" ", w.Skip(1)));
                break;
            case "pause":
            case "resume":
                EngineHost.Background(w[0] == "pause");
                break;
            case "wait":
                // Seconds become frames at 60 a second, at least one: "wait 1.5" runs 90 frames.
                // This returns instead of breaking, so no extra frame follows.
                Frames(Math.Max(1, (int)Math.Round(Number(arg) * 60)));
                return;
            case "show":
                Console.WriteLine(Describe(EngineHost.FindAny(arg), arg));
                break;
            case "pref":
                Console.WriteLine(arg + " = " + EngineHost.Pref(arg));
                break;
            default:
                Console.WriteLine("unknown command: " + line.Trim());
                break;
        }
        // Every other command ends with one more frame, so its effect is processed before the next
        // line is read.
        Frames(1);
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static bool Touch(string name, bool down)
    {
        bool reached = EngineHost.Touch(GameObject.Find(name), down);
        if (!reached) Console.WriteLine(name + " takes no touch: not active or its collider is off");
        return reached;
    }

    static string Describe(GameObject go, string name)
    {
        if (go == null) return name + ": not found";
        var t = go.transform;
        string s = name + ": active=" + go.activeInHierarchy + " position=" + t.position + " local=" + t.localPosition
            + " rotation=" + t.eulerAngles + " scale=" + t.localScale;
        var text = go.GetComponent<TextMesh>();
        if (text != null) s += " text=\"" + text.text + "\"";
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null) s += " material=" + renderer.material?.name;
        var collider = go.GetComponent<Collider>();
        if (collider != null) s += " collider=" + (collider.enabled ? "on" : "off");
        // Only Camera and Light behaviours are reported, each as its lowercased type name with on
        // or off, as in camera=on.
        foreach (var b in go.GetComponents<Behaviour>().Where(b => b is Camera || b is Light))
            s += " " + b.GetType().Name.ToLowerInvariant() + "=" + (b.enabled ? "on" : "off");
        return s;
    }
}
