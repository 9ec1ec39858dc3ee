using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The start: boots the game, then reads the player's commands, one a line, from standard
// input or from the file named on the command line.
public static class Program {
    public static int Main(string[] args) {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Boot.Start();
        Engine.Frame();
        string line;
        while (!Engine.quitRequested && (line = input.ReadLine()) != null) {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try {
                if (!Commands.Run(line)) break;
            } catch (Exception e) {
                Console.WriteLine("Command failed: " + (e.InnerException ?? e).Message);
            }
        }
        // Closing the window quits the player (OnApplicationQuit, PlayerPrefs saved).
        if (!Engine.quitRequested) Application.Quit();
        return 0;
    }
}

// A target is Type, Type[n] (the n-th active one, in hierarchy order) or Type[text] (the one
// showing that text), then .member and the rest of the line.
public static class Commands {
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Runs one command; false ends the program.
    public static bool Run(string line) {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0]) {
            case "quit": return false;
            case "wait": Engine.Run(Number(rest)); break;
            case "key": Engine.Press(Key(rest)); Engine.Frame(); break;
            case "release": Engine.Release(Key(rest)); Engine.Frame(); break;
            case "mouse": string[] xy = rest.Split(' '); Engine.mousePosition = new Vector3(Number(xy[0]), Number(xy[1])); break;
            case "click": Click(rest); Engine.Frame(); break;
            case "type": TypeInto(rest); Engine.Frame(); break;
            case "choose": Choose(rest); Engine.Frame(); break;
            case "peer": Peer.Run(rest); break;
            case "show": Console.WriteLine(rest == "" ? ShowScene() : Show(Target(rest, out _, out _))); break;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
        return !Engine.quitRequested;
    }

    static float Number(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    // Every component on an active object, in hierarchy order; disabled behaviours left out.
    public static IEnumerable<Component> Live() {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
            .SelectMany(t => t.GetComponentsInChildren<Component>()).Where(c => !(c is Behaviour b) || b.isActiveAndEnabled);
    }

    public static Component Target(string text, out string member, out string rest) {
        Match m = Regex.Match(text, @"^(\w+)(?:\[([^\]]*)\])?(?:\.(\w+))?\s*(.*)$");
        string type = m.Groups[1].Value, sel = m.Groups[2].Success ? m.Groups[2].Value : "0";
        member = m.Groups[3].Value; rest = m.Groups[4].Value;
        var all = Live().Where(c => c.GetType().Name == type).ToList();
        Component found = int.TryParse(sel, out int i) ? all.ElementAtOrDefault(i)
            : all.FirstOrDefault(c => c.GetComponentsInChildren<Text>().Any(t => t.enabled && t.text == sel));
        if (found == null) throw new ArgumentException("no active " + text.Split(' ')[0]);
        return found;
    }

    static object Field(string text, out string rest) {
        Component c = Target(text, out string member, out rest);
        return c.GetType().GetField(member, Any).GetValue(c);
    }

    // A control the player cannot use does nothing.
    static bool Off(Selectable s) {
        if (s == null || s.interactable) return false;
        Console.WriteLine(s.name + " is not interactable");
        return true;
    }

    // What a Button's onClick or a pointer does: the method on that component, with the
    // argument given, or with the pointer's event data.
    static void Click(string text) {
        Component c = Target(text, out string name, out string arg);
        // A scene's button is named after the method its onClick calls.
        if (Off(c.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == name))) return;
        MethodInfo m = c.GetType().GetMethods(Any).First(x => x.Name == name && (arg != "" ? x.GetParameters().Length == 1
            : x.GetParameters().All(p => p.ParameterType == typeof(PointerEventData))));
        Type p = m.GetParameters().FirstOrDefault()?.ParameterType;
        object value = p == null ? null : p == typeof(PointerEventData) ? new PointerEventData(EventSystem.current)
            : p.IsEnum ? Enum.Parse(p, arg) : Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture);
        m.Invoke(c, p == null ? null : new[] { value });
    }

    // Typing into a field, then leaving it.
    static void TypeInto(string text) {
        InputField f = (InputField)Field(text, out string rest);
        if (Off(f)) return;
        f.text = rest;
        f.onEndEdit.Invoke(f.text);
    }

    static void Choose(string text) {
        object control = Field(text, out string value);
        if (Off((Selectable)control)) return;
        if (control is Dropdown d) d.value = int.TryParse(value, out int i) ? i : d.options.FindIndex(o => o.text == value);
        else if (control is Toggle t) t.isOn = bool.Parse(value);
        else if (control is Slider s) s.value = Number(value);
    }

    static string ShowScene() {
        return "scene " + SceneManager.GetActiveScene().name + "\n" + string.Join("\n", Live()
            .Select(c => (c.gameObject.name, c is Text t ? t.text : c is InputField f ? "[" + f.text + "]" : c is Toggle o ? (o.isOn ? "[x]" : "[ ]") : ""))
            .Where(x => !string.IsNullOrEmpty(x.Item2)).Select(x => "  " + x.Item1 + ": " + x.Item2));
    }

    static string Show(Component c) {
        const BindingFlags own = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
        return c.GetType().Name + "\n" + string.Join("\n", c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => "  " + f.Name + " = " + f.GetValue(c))
            .Concat(c.GetType().GetProperties(own).Where(p => p.GetIndexParameters().Length == 0).Select(p => "  " + p.Name + " = " + p.GetValue(c))));
    }
}
