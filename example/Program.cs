// The console host: starts the leaderboard service stand-in, loads Menu and runs typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Exceptions other than the three caught types are not handled here, so they leave the loop
    /// and end Main.
    /// </summary>
    public static void Main()
    {
        // The service is disposed when Main returns. Its code pairs must match the codes
        // Scenes.Board writes into each leaderboard object ("scores-private", "scores-public",
        // "version-public"), or those requests go to boards the service does not hold.
        using var service = new LeaderboardService(("scores-private", "scores-public"), ("version-private", "version-public"));
        Console.WriteLine("leaderboard service at " + service.BaseUrl);
        Start(service.BaseUrl);
        string line;
        // The loop stops when the application has requested a quit (checked before another line is
        // read), when input ends and ReadLine returns null, or when a trimmed line equals "quit".
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException)
            {
                // A missing argument, a number that does not parse, or an absent object ends only
                // this command; the loop goes on to the next line.
                Console.WriteLine("cannot run \"" + line + "\" here: " + e.Message);
            }
        }
        Console.WriteLine("quit");
    }

    /// <summary>Registers the scenes against the service and loads Menu.</summary>
    public static void Start(string serviceUrl)
    {
        // Register must run before the first load, because it gives Scenes the service URL and
        // hands SceneManager the builders that "scene Menu" looks up.
        Scenes.Register(serviceUrl);
        Run("scene Menu");
    }

    /// <summary>Runs one typed command and returns its one line (show: several).</summary>
    public static string Run(string line)
    {
        // Splitting into at most two parts keeps the whole rest of the line as one argument. For
        // example, "axis Horizontal 0.5" gives command "axis", arg "Horizontal 0.5" and args
        // ["Horizontal", "0.5"]. An empty line gives command "", which falls to the default case.
        var words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        var args = arg.Split(' ');
        switch (words[0])
        {
            case "scene":
                // LoadSceneAsync returns null when no builder is registered under the name, so
                // nothing is loaded and no frame is stepped.
                if (SceneManager.LoadSceneAsync(arg) == null)
                {
                    return "no scene " + arg;
                }
                // The load ends the frame; the scene's first frame runs before a player can type.
                Engine.Step(1f / 60);
                Engine.Step(1f / 60);
                return "loaded " + arg;
            case "axis":
                // Two arguments are required: "axis Horizontal" alone throws
                // IndexOutOfRangeException, and Main reports it.
                Input.SetAxis(args[0], Number(args[1]));
                return "axis " + args[0] + " " + args[1];
            case "hold":
            case "release":
                // The held state lasts across later steps and waits until the matching release or
                // hold command.
                Input.SetHeld(arg, words[0] == "hold");
                return (words[0] == "hold" ? "holding " : "released ") + arg;
            case "press":
            case "click":
                // A click is a press of "mouse0"; any argument given to click is ignored.
                string key = words[0] == "click" ? "mouse0" : arg;
                // The key is held for one frame and released for the next, so its down edge and up
                // edge fall on separate frames.
                Input.SetHeld(key, true);
                Engine.Step(1f / 60);
                Input.SetHeld(key, false);
                Engine.Step(1f / 60);
                return words[0] == "click" ? "clicked" : "pressed " + arg;
            case "mouse":
                Input.mousePosition = new Vector3(Number(args[0]), Number(args[1]));
                return "mouse at " + args[0] + ", " + args[1];
            case "wait":
                // The argument is a duration in seconds, parsed as in Number; for example, "wait
                // 2.5" runs the engine for 2.5 s.
                Engine.Run(Number(arg));
                return "waited " + arg + " s";
            case "ui":
                // Only buttons registered by the current scene's builder are found, and a button
                // under an inactive parent counts as not shown. For example, "ui HideControls" is
                // refused while Controls is hidden.
                if (!Scenes.Buttons.TryGetValue(arg, out var button) || !button.Shown.activeInHierarchy)
                {
                    return "no " + arg + " button shown";
                }
                button.Press();
                Engine.Step(1f / 60);
                // Shown is tested as a Unity object, which converts to false once the scene change
                // has destroyed it.
                if (!button.Shown)
                {
                    // The button went with its scene: the new one runs its first frame.
                    Engine.Step(1f / 60);
                }
                return "pressed button " + arg;
            case "name":
                // If no GameManager instance exists, for example in Menu, this throws
                // NullReferenceException and Main reports it.
                GameManager.instance.HighScore.SetUsername(arg);
                return "username " + arg;
            case "show":
                return Show();
            default:
                return "unknown command: " + line;
        }
    }

    /// <summary>
    /// Only instantiated copies count as live popups. Show matches these names with "(Clone)"
    /// appended, so the templates kept under the inactive Prefabs object are left out.
    /// </summary>
    static readonly string[] Popups = { "Score Popup", "Achievement Counter", "Achievement Cancel", "Achievement Popup", "New High Score" };

    /// <summary>
    /// The invariant culture makes '.' the decimal separator on any machine locale. Text that does
    /// not parse throws FormatException, which Main catches.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// activeInHierarchy is false when the object or any of its parents is inactive.
    /// </summary>
    static string Shown(string name) => Scenes.Shown[name].activeInHierarchy ? "shown" : "hidden";

    static string Text(string name) => Scenes.Shown[name].GetComponent<Text>().text;

    static string Show()
    {
        string head = $"scene {Scenes.Current}, time {Time.timeSinceLevelLoad:F2} s";
        // Every scene name other than Menu and Wheel takes the default branch, which reads the
        // objects that BuildGame creates.
        switch (Scenes.Current)
        {
            case "Menu":
                return head + $"\nupdate button {Shown("Update")}: \"{Text("Update Text")}\"; controls {Shown("Controls")}; cursor {Cursor.lockState}, visible {Cursor.visible}";
            case "Wheel":
                var wheel = Scenes.Shown["Wheel"];
                return head + $"\nwheel spin {wheel.GetComponent<Rigidbody>().angularVelocity.x:F2} rad/s, _MotionAmount {wheel.GetComponent<Renderer>().material.GetFloat("_MotionAmount"):F3}";
            default:
                var player = Scenes.Shown["Player"];
                var music = Scenes.Shown["Music"];
                var audio = music.GetComponent<AudioSource>();
                var board = Scenes.Shown["Leaderboard Panel"].GetComponent<Leaderboard>();
                // Only rows whose position text has been filled are listed. For example, after a
                // read that returns two entries, two rows such as "1. name score" appear and the
                // other three are skipped.
                var rows = Enumerable.Range(0, board.Length).Where(i => board.PositionTexts[i].text != string.Empty)
                    .Select(i => $"{board.PositionTexts[i].text}. {board.UsernameTexts[i].text} {board.ScoreTexts[i].text}");
                // Each live popup's texts, on it or on its children: points, message and count, or notice.
                var texts = Object.FindObjectsOfType<Text>();
                // Texts are taken from the popup object and its direct children only;
                // grandchildren are not read.
                var popups = Object.FindObjectsOfType<Transform>().Where(t => Popups.Any(p => t.gameObject.name == p + "(Clone)"))
                    .Select(p => string.Join(" ", texts.Where(x => (x.transform == p || x.transform.parent == p) && x.text != string.Empty).Select(x => x.text)));
                return head +
                    $"\nplayer at {player.transform.position}, {(player.GetComponent<PlayerHealth>().Dead ? "dead" : "alive")}" +
                    $"\nscore {Text("Score Text")}, multiplier {Text("Multiplier Text")}, combo \"{Text("Combo Text")}\", {Text("High Score Text")}" +
                    $"\nammo icons {Enumerable.Range(0, 4).Count(i => Scenes.Shown["Ammo Icon " + i].activeSelf)}, " +
                    $"enemies {Object.FindObjectsOfType<EnemyHealth>().Length}" +
                    $"\npopups: {string.Join(" | ", popups)}" +
                    $"\npause menu {Shown("Pause Menu")}, restart button {Shown("Restart")}, leaderboard button {Shown("Leaderboard")}, leaderboard {Shown("Leaderboard Panel")}" +
                    $"\ncursor {Cursor.lockState}, music \"{audio.clip?.name}\" pitch {audio.pitch:F2}, hi-pass cutoff {music.GetComponent<AudioHighPassFilter>().cutoffFrequency:F0}" +
                    $"\nleaderboard: {string.Join(" | ", rows)}";
        }
    }
}
