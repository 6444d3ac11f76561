using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host on a test save folder, as a new process of the game would, and runs its commands
/// with the console's output captured.
/// </summary>
public static class Play
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    public static string SaveFile { get { return Path.Combine(Folder, "playerData.dat"); } }
    static StringWriter output;

    /// <summary>
    /// Starts the game as a new process would, with the game's static state new; fresh deletes the
    /// save first. Returns what the start printed.
    /// </summary>
    public static string Start(bool fresh = true, Action beforeStart = null)
    {
        if (fresh && Directory.Exists(Folder)) Directory.Delete(Folder, true);
        Application.persistentDataPath = Folder;
        SetStatic(typeof(WorldLifeDisplay), "_hasPromptedUser", false);
        SetStatic(typeof(AdBehaviorTracker), "_lastAdTime", 0f);
        SetStatic(typeof(AdBehaviorTracker), "_levelStartTime", 0f);
        SetStatic(typeof(AdBehaviorTracker), "_currentlyInLevel", false);
        SetStatic(typeof(AdBehaviorTracker), "_levelDurations", new FixedSizedQueue<float>(5));
        foreach (object metric in (Array)typeof(AdBehaviorTracker).GetField("_metrics", Any).GetValue(null))
            ((System.Collections.IDictionary)metric.GetType().GetField("TrackerValues").GetValue(metric)).Clear();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        output = new StringWriter();
        Console.SetOut(output);
        if (beforeStart != null) beforeStart();
        Host.Start(Folder);
        return Take();
    }

    /// <summary>Starts a new save, changes it, and starts the game again on it.</summary>
    public static string StartWith(Action<SaveData> edit)
    {
        Start();
        Run("quit");
        edit(SaveManager.instance.saveData);
        SaveManager.instance.Save();
        return Start(fresh: false);
    }

    /// <summary>Runs host commands, each of which must find its button or object, and returns what they printed.</summary>
    public static string Run(params string[] commands)
    {
        string printed = Take();
        foreach (string command in commands)
        {
            Host.Execute(command);
            string text = Take();
            Assert.False(new[] { "no active button", "not interactable", "no object named", " on '" }.Any(text.Contains), command + ": " + text);
            printed += text;
        }
        return printed;
    }

    /// <summary>Runs a host command that may find nothing to press, and returns what it printed.</summary>
    public static string Try(string command)
    {
        Host.Execute(command);
        return Take();
    }

    /// <summary>
    /// Lets the player crawl onto the middle of an edge of its shape (1, the right edge, leaps to
    /// the next shape; 0, the top edge, off the screen), taps once jumping is allowed there, and
    /// lets the leap play out.
    /// </summary>
    public static string LeapRight(float after = 1f, int edge = 1)
    {
        for (int i = 0; i < 3600; i++)
        {
            PlayerController p = PlayerController.instance;
            Vector3 offset = p.transform.position - p.currentPolygon.transform.position;
            if (p.cornerCount == edge && p.canJump && Math.Abs(edge == 1 ? offset.y : offset.x) < 0.3f) break;
            Engine.Step(Host.Frame);
        }
        Engine.Tap(new Vector3(500, 400));
        Engine.Run(after);
        return Take();
    }

    const BindingFlags Any = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

    static void SetStatic(Type type, string name, object value) { type.GetField(name, Any).SetValue(null, value); }

    static string Take()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        Assert.False(text.Contains("Exception:"), text);
        return text;
    }
}
