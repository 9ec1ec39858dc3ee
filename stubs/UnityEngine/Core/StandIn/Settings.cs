// Stand-in for Unity's project settings: layers, tags, time step, gravity and input axes read from ProjectSettings/ProjectSettings.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.StandIn {
    public class InputAxis { public string name; public KeyCode negative, positive, altNegative, altPositive; }

    public static class Settings {
        public static string[] layers = new string[32];
        /// <summary>
        /// Without a settings file only these two tags exist, whereas Unity also predefines
        /// Respawn, Finish, EditorOnly, Player and GameController.
        /// </summary>
        public static string[] tags = { "Untagged", "MainCamera" };
        public static float fixedDeltaTime = 0.02f;
        public static float[] gravity = { 0, -9.81f };
        public static List<InputAxis> axes = new List<InputAxis>();

        static Settings() {
            var path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "ProjectSettings.json");
            if (!File.Exists(path)) { Console.WriteLine("Warning: no project settings at " + path); return; }
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            var r = doc.RootElement;
            if (r.TryGetProperty("layers", out var l)) { int i = 0; foreach (var e in l.EnumerateArray()) layers[i++] = e.GetString(); }
            if (r.TryGetProperty("tags", out var t)) { var list = new List<string>(); foreach (var e in t.EnumerateArray()) list.Add(e.GetString()); tags = list.ToArray(); }
            if (r.TryGetProperty("fixedDeltaTime", out var f)) fixedDeltaTime = f.GetSingle();
            if (r.TryGetProperty("gravity", out var g)) gravity = new[] { g[0].GetSingle(), g[1].GetSingle() };
            if (r.TryGetProperty("axes", out var a))
                foreach (var e in a.EnumerateArray()) {
                    var x = new InputAxis { name = e.GetProperty("name").GetString() };
                    KeyCode K(string n) => e.TryGetProperty(n, out var v) ? Enum.Parse<KeyCode>(v.GetString()) : KeyCode.None;
                    x.negative = K("negative"); x.positive = K("positive"); x.altNegative = K("altNegative"); x.altPositive = K("altPositive");
                    axes.Add(x);
                }
        }
    }
}
