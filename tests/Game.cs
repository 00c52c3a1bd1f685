using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BlackHole;
using KEngine;
using KEngine.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, on a fresh engine, and drives it with the start's commands.</summary>
static class Game
{
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "blackhole-tests-prefs.json");
    static StringWriter output;

    /// <summary>A new start of the program; without keepPrefs, as a new user.</summary>
    public static void Boot(bool keepPrefs = false, string prefsJson = null)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        if (!keepPrefs) File.Delete(Prefs);
        if (prefsJson != null) File.WriteAllText(Prefs, prefsJson);
        EngineHost.Reset();
        UnityEngine.Random.InitState(7);
        // A new process makes its plain singletons anew.
        foreach (var type in new[] { typeof(Singleton<AdsManager>), typeof(Singleton<SDKManager>) })
            type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        output = new StringWriter();
        Console.SetOut(output);
        Program.Boot();
    }

    public static void Restart()
    {
        Program.Run("quit");
        EngineHost.Quit();
        Boot(keepPrefs: true);
    }

    /// <summary>Runs the commands and gives what they printed.</summary>
    public static string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var c in commands) Program.Run(c);
        return output.ToString().Substring(from);
    }

    public static string Log => output.ToString();

    public static UiMenuPanel Menu => PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();

    public static T Active<T>() where T : Component =>
        EngineHost.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).LastOrDefault(c => c != null);

    /// <summary>Starts a match and runs it until the countdown has ended and the holes may move.</summary>
    public static void StartMatch(int mode = 1)
    {
        CommonData.SetGameMode(mode);
        Run("type Input_Name Tester", "click Btn_Start", "wait 7.5");
    }

    public static BasePlayer Player => SceneMgr.Instance.Player;

    /// <summary>The nearest active piece the player's hole may eat.</summary>
    public static Transform NearestEdible() => Player.ChaseBuildings.Where(t => t.gameObject.activeInHierarchy)
        .OrderBy(t => Vector3.Distance(t.position, Player.transform.position)).First();

    /// <summary>Drags the joystick so that the player's hole runs onto the point.</summary>
    public static void SteerTo(Vector3 point)
    {
        var way = new Vector3(point.x - Player.transform.position.x, 0, point.z - Player.transform.position.z);
        if (way.magnitude < 0.2f) return;
        var drag = way.normalized * 100;
        float seconds = (float)Math.Ceiling(way.magnitude / Player.MoveSpeed * 60) / 60;
        Program.Run(FormattableString.Invariant($"drag {drag.x} {drag.z} {seconds}"));
    }

    public static int Stars(Transform badge, string rank) =>
        Enumerable.Range(0, badge.Find(rank).childCount).Count(i => badge.Find(rank).GetChild(i).gameObject.activeSelf);
}
