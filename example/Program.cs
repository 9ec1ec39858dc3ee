using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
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
                Console.WriteLine("Command failed: " + e.Message);
            }
        }
        return 0;
    }
}

public static class Commands {
    // Runs one command; false ends the program.
    public static bool Run(string line) {
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 2 ? words[2] : null;
        switch (words[0]) {
            case "quit": return false;
            case "wait": Engine.Run(Number(words[1])); break;
            case "key": Engine.Press(Key(words[1])); Engine.Frame(); break;
            case "release": Engine.Release(Key(words[1])); Engine.Frame(); break;
            case "mouse": Engine.mousePosition = new Vector3(Number(words[1]), Number(rest)); break;
            case "click": Click(words[1], rest); Engine.Frame(); break;
            case "type": ((InputField)Field(words[1])).text = rest ?? ""; Engine.Frame(); break;
            case "choose": Choose(Field(words[1]), rest); Engine.Frame(); break;
            case "peer": Peer.Run(line.Substring(4).Trim()); break;
            case "show": Console.WriteLine(words.Length > 1 ? Show(Find(words[1])) : ShowScene()); break;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
        return !Engine.quitRequested;
    }

    static float Number(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    // The active component of that type name in the loaded scenes.
    public static Component Find(string typeName) {
        Component found = UnityEngine.Object.FindObjectsOfType<Component>().FirstOrDefault(c => c.GetType().Name == typeName);
        if (found == null) throw new ArgumentException("no active " + typeName);
        return found;
    }

    static object Field(string typeAndField) {
        string[] parts = typeAndField.Split('.');
        Component c = Find(parts[0]);
        FieldInfo f = c.GetType().GetField(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return f.GetValue(c);
    }

    static void Click(string typeAndMethod, string argument) {
        string[] parts = typeAndMethod.Split('.');
        Component c = Find(parts[0]);
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(x => x.Name == parts[1] && x.GetParameters().Length == (argument == null ? 0 : 1));
        object[] args = argument == null ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
        m.Invoke(c, args);
    }

    static void Choose(object control, string value) {
        if (control is Dropdown d) d.value = int.TryParse(value, out int i) ? i : d.options.FindIndex(o => o.text == value);
        else if (control is Toggle t) t.isOn = bool.Parse(value);
        else if (control is Slider s) s.value = Number(value);
    }

    static string ShowScene() {
        string texts = string.Join("\n", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => "  " + t.gameObject.name + ": " + t.text));
        return "scene " + SceneManager.GetActiveScene().name + "\n" + texts;
    }

    static string Show(Component c) {
        return c.GetType().Name + "\n" + string.Join("\n", c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
            .Select(f => "  " + f.Name + " = " + f.GetValue(c)));
    }
}
