// The start: plays Unity's player and the phone around the game. It fills the City and Haidao scenes
// when they load (there are no scene files), boots GameStart, runs frames at 60 per second and
// reads commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BlackHole;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Boot prepares the game, then each input line goes through Run. Every handled command except quit
/// ends with one EngineHost.Frame; an unknown command runs no frame.
/// </summary>
public static class Program
{
    static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Boot();
        string line;
        // The loop stops at end of input, when ReadLine gives null, or when Run returns false for
        // quit.
        while ((line = Console.ReadLine()) != null && Run(line.Trim())) { }
        EngineHost.Quit();
    }

    /// <summary>Sets the screen, puts GameStart on a boot object and runs its first frame.</summary>
    public static void Boot()
    {
        Screen.SetResolution(720, 1280, true);
        // Subscribing before GameStart exists means any scene it loads, even during its first
        // frame, gets filled.
        SceneManager.sceneLoaded += (scene, mode) => FillScene(scene.name);
        new GameObject("Boot").AddComponent<GameStart>();
        EngineHost.Frame();
    }

    /// <summary>What the City and Haidao scenes hold for the code: area slots, spawn slots, a boundary.</summary>
    static void FillScene(string name)
    {
        if (name != "City" && name != "Haidao") return;
        var root = new GameObject(name).transform;
        Transform Child(string childName, Transform parent, float x, float z)
        {
            var t = new GameObject(childName).transform;
            t.SetParent(parent);
            t.localPosition = new Vector3(x, 0, z);
            return t;
        }
        var building = Child("building", root, 0, 0);
        // Column i % 3 - 1 and row i / 3 - 1 each run from -1 to 1, giving a 3×3 grid 80 apart
        // around building. For example, Slot5 sits at x 80, z 0.
        for (int i = 0; i < 9; i++) Child("Slot" + i, building, (i % 3 - 1) * 80, (i / 3 - 1) * 80);
        var spawn = Child("CreatePlayerPosition", root, 0, 0);
        // Eight points 45 degrees apart on a circle of radius 30; Spawn2 sits at about (0, 30).
        for (int i = 0; i < 8; i++) Child("Spawn" + i, spawn, 30 * Mathf.Cos(i * Mathf.PI / 4), 30 * Mathf.Sin(i * Mathf.PI / 4));
        if (name == "Haidao") Child("SphereBoundary", root, 0, 0);
        // SceneTools is added only after all children are in place.
        root.gameObject.AddComponent<SceneTools>();
    }

    /// <summary>
    /// Callers take LastOrDefault, which is the last match in the order of EngineHost.Objects.
    /// </summary>
    static IEnumerable<T> Active<T>(string objectName) where T : Component =>
        EngineHost.Objects.Where(go => go.name == objectName && go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null);

    /// <summary>Runs one command; false for quit.</summary>
    public static bool Run(string line)
    {
        // Blank lines are skipped without an echo or a frame.
        if (line.Length == 0) return true;
        Console.WriteLine("> " + line);
        // Splitting into at most three parts keeps the remaining text whole, so "type Name hello
        // world" sets the text to "hello world".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : string.Empty, rest = words.Length > 2 ? words[2] : string.Empty;
        // The invariant culture always reads "0.5" with a point; text that is not a number throws
        // out of Run.
        float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "click":
                var button = Active<Button>(arg).LastOrDefault();
                if (button == null) Console.WriteLine("no active button " + arg);
                else button.onClick.Invoke();
                break;
            case "type":
                var field = Active<InputField>(arg).LastOrDefault();
                if (field == null) Console.WriteLine("no active input field " + arg);
                else field.text = rest;
                break;
            case "toggle":
                var toggle = Active<Toggle>(arg).LastOrDefault();
                if (toggle == null) Console.WriteLine("no active toggle " + arg);
                else toggle.isOn = !toggle.isOn;
                break;
            case "wait":
                EngineHost.Run(F(arg));
                break;
            // The form is "drag dx dy seconds". It presses at the screen centre for one frame,
            // holds at centre plus (dx, dy) for the given seconds, then lets go. For example,
            // "drag 100 0 2" reads in PlayerHole as full power to the right, since the drag length
            // is divided by 100 and clamped.
            case "drag":
                var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                string[] d = rest.Split(' ');
                EngineHost.SetPointer(centre, true);
                // The single pressed frame at the centre comes first, so the later offset is
                // measured from there.
                EngineHost.Frame();
                EngineHost.SetPointer(centre + new Vector3(F(arg), F(d[0]), 0), true);
                EngineHost.Run(F(d[1]));
                EngineHost.SetPointer(centre, false);
                break;
            case "menu":
                // Takes the first method, public or not, on any active MonoBehaviour named arg
                // whose ContextMenu item text equals rest. It is called with no arguments through
                // EngineHost.Guard.
                var item = Active<MonoBehaviour>(arg).SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == rest).Select(m => (c, m))).FirstOrDefault();
                // With no match, FirstOrDefault gives a default tuple whose m is null.
                if (item.m == null) Console.WriteLine("no menu item " + rest + " on " + arg);
                else EngineHost.Guard(() => item.m.Invoke(item.c, null));
                break;
            case "screen":
                Print(KEngine.UiRoot.uiRoot.transform, string.Empty);
                break;
            case "holes":
                // Listed in GetPlayers order; the call also drops destroyed holes from the pool.
                foreach (var hole in PlayerPool.GetPlayers())
                    Console.WriteLine($"{hole.name}  {hole.PlayerName}  level {hole.HoleLevel}  score {hole.Score}  at {hole.transform.position}  {(hole.IsDead ? "dead" : "alive")}");
                break;
            case "quit":
                return false;
            default:
                // Returns early, so an unknown command runs no frame.
                Console.WriteLine("unknown command " + words[0]);
                return true;
        }
        // This frame lets the command take effect; for drag, it is the frame in which the release
        // is seen.
        EngineHost.Frame();
        return true;
    }

    /// <summary>Every active Text (and input field) below t, as path: text.</summary>
    static void Print(Transform t, string path)
    {
        // An inactive object hides its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        var text = t.GetComponent<Text>();
        var field = t.GetComponent<InputField>();
        // A Text prints only while enabled, but an InputField prints regardless, so one object can
        // give two lines.
        if (text != null && text.enabled) Console.WriteLine(path + ": " + text.text);
        if (field != null) Console.WriteLine(path + ": " + field.text);
        for (int i = 0; i < t.childCount; i++)
            Print(t.GetChild(i), path.Length == 0 ? t.GetChild(i).name : path + "/" + t.GetChild(i).name);
    }
}
