// The host: loads the splash and runs the game headless for a number of frames, with input given as actions at
// frames. Prints the game's log, once a second the level and the HUD, and at the end the open menu's texts.
//
//   dotnet run --project example -- FRAMES [FRAME:ACTION ...] [--prefs PATH] [--fresh] [--seed N]
//   actions: click:ObjectName  swipe:up|down|left|right  tap  key:KeyCode (e.g. key:Escape)
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const int Fps = 60;

    public static int Main(string[] args)
    {
        int frames = 0, seed = 1;
        bool fresh = false;
        string prefs = Path.Combine(Path.GetTempPath(), "endless-runner-example.prefs");
        var actions = new SortedDictionary<int, List<System.Action>>();
        try
        {
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                if (a == "--prefs") prefs = args[++i];
                else if (a == "--fresh") fresh = true;
                else if (a == "--seed") seed = int.Parse(args[++i]);
                else if (frames == 0) frames = int.Parse(a);
                else Parse(a, actions);
            }
            if (frames <= 0) throw new System.FormatException("the number of frames comes first");
        }
        catch (System.Exception e)
        {
            System.Console.WriteLine("Error: " + e.Message);
            System.Console.WriteLine("usage: FRAMES [FRAME:click:Name | FRAME:swipe:up|down|left|right | FRAME:tap | FRAME:key:Escape ...] [--prefs PATH] [--fresh] [--seed N]");
            return 2;
        }

        if (fresh && File.Exists(prefs)) File.Delete(prefs);
        Host.Quiet = false;
        Host.PlayerPrefsPath = prefs;
        Random.InitState(seed);
        Host.SetMousePosition(Screen.width * 0.3f, Screen.height * 0.5f);

        Scenes.Register();
        Host.LoadLevel(0);
        for (int frame = 1; frame <= frames; frame++)
        {
            List<System.Action> due;
            if (actions.TryGetValue(frame, out due))
                foreach (var act in due) act();
            Host.Step();
            if (frame % Fps == 0) Report(frame);
        }
        PrintWindow("PauseMenu");
        PrintWindow("EndMenu");
        if (Host.Exceptions.Count > 0) System.Console.WriteLine("script exceptions: " + Host.Exceptions.Count);
        return 0;
    }

    // "FRAME:click:Name", "FRAME:swipe:up", "FRAME:tap", "FRAME:key:Escape".
    static void Parse(string spec, SortedDictionary<int, List<System.Action>> actions)
    {
        var parts = spec.Split(':');
        int f = int.Parse(parts[0]);
        string what = parts.Length > 1 ? parts[1] : "";
        string arg = parts.Length > 2 ? parts[2] : "";
        float w = Screen.width, h = Screen.height;
        if (what == "click")
            At(actions, f, () => Click(arg));
        else if (what == "key")
        {
            var key = (KeyCode)System.Enum.Parse(typeof(KeyCode), arg, true);
            At(actions, f, () => { Say("key " + key); Host.PressKey(key); });
            At(actions, f + 1, () => Host.ReleaseKey(key));
        }
        else if (what == "tap")
        {
            // On the right half, where a touch also fires the gun.
            At(actions, f, () => { Say("tap"); Host.SetMousePosition(w * 0.75f, h * 0.5f); Host.PressMouse(); });
            At(actions, f + 1, () => Host.ReleaseMouse());
        }
        else if (what == "swipe")
        {
            // Press on the left half, hold past the gesture time (0.05 s), move 100 px in one frame, release.
            var d = arg == "up" ? new Vector2(0f, 100f) : arg == "down" ? new Vector2(0f, -100f)
                : arg == "left" ? new Vector2(-100f, 0f) : arg == "right" ? new Vector2(100f, 0f)
                : throw new System.FormatException("swipe up, down, left or right: " + spec);
            At(actions, f, () => { Say("swipe " + arg); Host.SetMousePosition(w * 0.3f, h * 0.5f); Host.PressMouse(); });
            At(actions, f + 4, () => Host.SetMousePosition(w * 0.3f + d.x, h * 0.5f + d.y));
            At(actions, f + 6, () => Host.ReleaseMouse());
        }
        else throw new System.FormatException("unknown action: " + spec);
    }

    static void At(SortedDictionary<int, List<System.Action>> actions, int frame, System.Action act)
    {
        List<System.Action> list;
        if (!actions.TryGetValue(frame, out list)) actions[frame] = list = new List<System.Action>();
        list.Add(act);
    }

    static void Click(string name)
    {
        Say("click " + name);
        try
        {
            if (!Host.Click(name)) Say("  (not clickable now)");
        }
        catch (System.InvalidOperationException e)
        {
            Say("  " + e.Message);
        }
    }

    static void Say(string what)
    {
        System.Console.WriteLine("> " + what);
    }

    // Once a second: time, level, and the HUD's distance and coins when there is one.
    static void Report(int frame)
    {
        int level = Application.loadedLevel;
        string line = "[" + (frame / Fps).ToString().PadLeft(3) + " s] level " + level + " " + Scenes.LevelName(level);
        if (MainMenuCtrl.mainMenuCtrl != null && level != 1) line += " (+MainMenu)";
        var distance = Find<Text>("DistanceText");
        var coins = Find<Text>("CoinsText");
        if (distance != null && distance.text != "") line += "  distance " + distance.text + "  coins " + coins.text;
        if (Time.timeScale == 0f) line += "  (paused)";
        var message = Find<Text>("TutorialMessage");
        if (message != null && message.enabled && message.text != "") line += "  tutorial: \"" + message.text + "\"";
        System.Console.WriteLine(line);
    }

    // The texts and buttons of a menu window, if it is open.
    static void PrintWindow(string name)
    {
        var window = GameObject.Find(name);
        if (window == null) return;
        System.Console.WriteLine(name + " open:");
        foreach (var t in window.GetComponentsInChildren<Text>())
            System.Console.WriteLine("  " + t.gameObject.name + ": " + t.text);
        var buttons = new List<string>();
        foreach (var b in window.GetComponentsInChildren<Button>()) buttons.Add(b.gameObject.name);
        System.Console.WriteLine("  buttons: " + string.Join(", ", buttons));
    }

    static T Find<T>(string name) where T : Component
    {
        var go = GameObject.Find(name);
        return go == null ? null : go.GetComponent<T>();
    }
}
