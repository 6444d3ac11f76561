/*
 * Drives the game from a text console: Start prepares a save folder, registers the code-built
 * scenes, loads scene 0 and runs one second, then Execute handles one command line at a time. Each
 * command works on the engine's live objects, looked up by name through Find. Click and Call fire
 * UI events or component methods, and Show and Inspect print the current state. After each action
 * that changes the game, one Frame step is run so its effects take hold before the next command.
 * Quit broadcasts OnApplicationQuit and Execute then returns false to end the loop.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: starts the game on a save folder, runs frames and passes the player's input,
/// one command a line.
/// </summary>
public static class Host
{
    /// <summary>
    /// Length of one frame at 60 frames per second, about 0.0167 seconds; passed to Engine.Step
    /// after single actions.
    /// </summary>
    public const float Frame = 1f / 60f;

    /// <summary>Loads scene 0 with the save kept in the given folder.</summary>
    public static void Start(string saveFolder)
    {
        // The folder is created first, so the full path given to persistentDataPath already exists
        // when the game reads or writes its save there.
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = Path.GetFullPath(saveFolder);
        // Scenes must be registered before LoadScene can build scene 0. Register returns at once
        // on later calls, so calling Start again does not register the scenes twice.
        Scenes.Register();
        Engine.Reset();
        SceneManager.LoadScene(0);
        Engine.Run(1f);
    }

    /// <summary>
    /// Returns the first object with exactly this name, or null if there is none. When activeOnly
    /// is true, objects inactive in the hierarchy are skipped.
    /// </summary>
    public static GameObject Find(string name, bool activeOnly)
    {
        return Engine.Objects.FirstOrDefault(g => g.name == name && (!activeOnly || g.activeInHierarchy));
    }

    /// <summary>Runs one command; false once the command is quit.</summary>
    public static bool Execute(string line)
    {
        // Repeated spaces are dropped, so "click  Play Button" yields the same words as a
        // single-spaced line; a blank line does nothing and keeps the loop going.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // Everything after the command word, rejoined with single spaces, so object names that
        // contain spaces can be used.
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                Engine.Run(words.Length > 1 ? Num(words[1]) : 1f);
                break;
            case "tap":
                // With two numbers the tap lands on those screen coordinates; otherwise it lands
                // on the screen centre, e.g. (960, 540) on a 1920×1080 screen.
                Engine.Tap(words.Length > 2 ? new Vector3(Num(words[1]), Num(words[2])) : new Vector3(Screen.width / 2f, Screen.height / 2f));
                break;
            case "click":
                Click(rest);
                break;
            case "call":
                Call(words.Skip(1).ToArray());
                break;
            case "show":
                Show();
                break;
            case "inspect":
                Inspect(rest);
                break;
            case "network":
                // Only the exact word "off" cuts the network; any other argument, or none, makes
                // it reachable.
                Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                Console.WriteLine("network " + (rest == "off" ? "off" : "on"));
                break;
            case "pause":
                // Pause and resume with one frame in between, so handlers see a real pause rather
                // than two events in the same frame.
                Engine.Broadcast("OnApplicationPause", true);
                Engine.Step(Frame);
                Engine.Broadcast("OnApplicationPause", false);
                Console.WriteLine("paused and resumed");
                break;
            case "quit":
                Quit();
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0] + " (wait, tap, click, call, show, inspect, network, pause, quit)");
                break;
        }
        return true;
    }

    /// <summary>
    /// Parsed with the invariant culture, so "0.5" means one half on any system locale; text that
    /// is not a number throws.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Broadcasts OnApplicationQuit to the live objects; nothing is written here.
    /// </summary>
    public static void Quit()
    {
        Engine.Broadcast("OnApplicationQuit");
        Console.WriteLine("saved and quit");
    }

    static void Click(string name)
    {
        // Only active objects count, so a button on a hidden panel reports as not found.
        GameObject go = Find(name, true);
        Button button = go == null ? null : go.GetComponent<Button>();
        UIButton uiButton = go == null ? null : go.GetComponent<UIButton>();
        if (button == null && uiButton == null)
        {
            Console.WriteLine("no active button named '" + name + "'");
            return;
        }
        // A UnityEngine.UI Button is checked for interactable; a DoozyUI UIButton alone has no
        // such check. When both are present, only the Button's onClick fires.
        if (button != null && !button.interactable)
        {
            Console.WriteLine("button '" + name + "' is not interactable");
            return;
        }
        Console.WriteLine("clicked " + name);
        if (button != null) button.onClick.Invoke();
        else uiButton.OnClick.Invoke();
        Engine.Step(Frame);
    }

    static void Call(string[] words)
    {
        // The object name is every word before the first word containing a dot. at is -1 with no
        // dotted word and 0 when no name comes before it; both print the usage line.
        int at = Array.FindIndex(words, w => w.Contains('.'));
        if (at < 1)
        {
            Console.WriteLine("usage: call NAME Component.Method [ARG]");
            return;
        }
        // For "call Level LevelManager.LoadNextLevel", at is 1, name is "Level", parts is
        // LevelManager and LoadNextLevel, and arg is null. Any words after the dotted one form a
        // single argument string.
        string name = string.Join(" ", words.Take(at)), arg = at + 1 < words.Length ? string.Join(" ", words.Skip(at + 1)) : null;
        string[] parts = words[at].Split('.');
        // Inactive objects are searched too, unlike Click. The component is matched by its short
        // type name.
        GameObject go = Find(name, false);
        Component component = go == null ? null : go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        MethodInfo method = null;
        // The type and each base type are searched in turn, public and non-public, taking the
        // first method whose parameter count is 0 without an argument and 1 with one.
        for (Type t = component == null ? null : component.GetType(); t != null && method == null; t = t.BaseType)
            method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null)
        {
            Console.WriteLine("no " + words[at] + " on '" + name + "'");
            return;
        }
        // The argument text is converted to the method's parameter type, so "3" becomes an int or
        // "true" a bool.
        object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        Console.WriteLine("called " + words[at] + " on " + name);
        try
        {
            // A method returning IEnumerator is started as a coroutine, since invoking it alone
            // would not run its body.
            if (method.Invoke(component, args) is IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
        }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        Engine.Step(Frame);
    }

    static void Show()
    {
        // Elapsed game time is printed with one decimal in the invariant culture.
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + "  time: " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + "s");
        GameObject[] active = Engine.Objects.Where(g => g.activeInHierarchy).ToArray();
        // Panels are picked out by name alone: any active object whose name contains "Panel" or
        // "Window".
        foreach (GameObject go in active.Where(g => g.name.Contains("Panel") || g.name.Contains("Window")))
            Console.WriteLine("  panel  " + go.name);
        // Only enabled, non-empty texts are listed; line breaks are printed as " | " so each text
        // stays on one console line.
        foreach (Text text in active.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text != ""))
            Console.WriteLine("  text   " + text.name + ": " + text.text.Replace("\n", " | "));
        foreach (Button button in active.Select(g => g.GetComponent<Button>()).Where(b => b != null))
            Console.WriteLine("  button " + button.name + (button.interactable ? "" : " (locked)"));
    }

    /// <summary>
    /// Turns a value into readable text, calling itself on the items of collections.
    /// </summary>
    static string Format(object value)
    {
        // A destroyed Unity object tests false, so it prints as "null" instead of its name.
        if (value is UnityEngine.Object o) return o ? o.name : "null";
        // String and dictionary are tested before IEnumerable: a string would otherwise print as a
        // list of characters and a dictionary as a list of key-value pairs.
        if (value is string s) return "\"" + s + "\"";
        if (value is IDictionary d) return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Format(k) + ": " + Format(d[k]))) + "}";
        if (value is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints the object's state, then each component except Transform with the public fields and
    /// properties it declares.
    /// </summary>
    static void Inspect(string name)
    {
        GameObject go = Find(name, false);
        if (go == null)
        {
            Console.WriteLine("no object named '" + name + "'");
            return;
        }
        Console.WriteLine(go.name + (go.activeInHierarchy ? "" : " (inactive)") + " at " + go.transform.position + " tag " + go.tag);
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            Console.WriteLine("  " + c.GetType().Name);
            // Climbs from the component's own type up to, but not including, Component, Behaviour
            // or MonoBehaviour, so engine base-class members are left out.
            for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
                // Indexed properties are skipped because GetValue without index arguments cannot
                // read them.
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(p => p.GetIndexParameters().Length == 0))
                    Console.WriteLine("    " + p.Name + " = " + Format(p.GetValue(c)));
            }
        }
    }
}
