// The start: does the engine's own part. It lays out scene 0 (Scene.cs), loads it with the player's prefs kept in
// a file, runs its first frame, and reads one command a line: tap, press BUTTON, call OBJECT METHOD [ARG...],
// wait SECONDS, show, quit. A tap or a press takes one frame.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "player.prefs.json");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line);
            }
            catch (FormatException e)
            {
                Engine.Log("cannot read an argument: " + e.Message);
            }
        }
    }

    /// <summary>Loads scene 0; with a prefs file a second start is a returning player.</summary>
    public static void Start(string prefsFile)
    {
        if (prefsFile != null)
        {
            Engine.PrefsFile = prefsFile;
        }
        Engine.AddScene(0, Scene0.Build);
        Engine.LoadFirstScene();
        Engine.Advance(1 / 60f);
    }

    public static void Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        Engine.Log("> " + line.Trim());
        switch (words[0])
        {
            case "tap":
                Engine.Tap();
                Engine.Advance(1 / 60f);
                break;
            case "press" when words.Length == 2:
                Press(words[1]);
                break;
            case "call" when words.Length >= 3:
                Call(words[1], words[2], words.Skip(3).ToArray());
                break;
            case "wait" when words.Length == 2:
                Engine.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            default:
                Engine.Log("commands: tap | press BUTTON | call OBJECT METHOD [ARG...] | wait SECONDS | show | quit");
                break;
        }
    }

    /// <summary>The active object of that name; the newest where there are several.</summary>
    static GameObject Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name);
    }

    /// <summary>As a finger would: only a button that is active and interactable.</summary>
    static void Press(string name)
    {
        var button = Find(name)?.GetComponent<Button>();
        if (button == null || !button.interactable || !button.enabled)
        {
            Engine.Log("no button " + name + " to press");
            return;
        }
        button.onClick.Invoke();
        Engine.Advance(1 / 60f);
    }

    /// <summary>A public method of a script on the object, as another script or an animation event would call it.</summary>
    static void Call(string objectName, string methodName, string[] args)
    {
        var go = Find(objectName);
        var target = go?.GetComponents()
            .Select(c => (c, m: c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)))
            .FirstOrDefault(x => x.m != null);
        if (target?.m == null)
        {
            Engine.Log("no method " + methodName + " on " + objectName);
            return;
        }
        var parameters = target.Value.m.GetParameters();
        var values = args.Select((a, i) => Convert(a, parameters[i].ParameterType)).ToArray();
        try
        {
            target.Value.m.Invoke(target.Value.c, values);
        }
        catch (TargetInvocationException e)
        {
            Engine.Log("[exception] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }

    static object Convert(string arg, Type type)
    {
        if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type == typeof(string)) return arg;
        var go = Find(arg);
        return type == typeof(GameObject) ? go : go?.GetComponents().FirstOrDefault(type.IsInstanceOfType);
    }

    static Component[] GetComponents(this GameObject go) => go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go).ToArray();

    /// <summary>The active panels, every active text, and the buttons that can be pressed now.</summary>
    static void Show()
    {
        var active = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToList();
        Engine.Log("panels: " + string.Join(", ", active.Where(g => g.name.EndsWith("Panel")).Select(g => g.name)));
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled))
        {
            Engine.Log("text " + text.name + ": " + text.text.Replace("\n", " | "));
        }
        Engine.Log("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled && b.interactable).Select(b => b.name)));
    }
}
