// Stand-in for Unity's Application: data folders, language, OpenURL and Quit logged to the console.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine {
    public static class Application {
        public static string persistentDataPath {
            get {
                var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "Data") : p;
            }
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        /// <summary>
        /// Only prints the address here, while Unity opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);
        public static void Quit() {
            Console.WriteLine("Application.Quit");
            if (Engine.quitRequested) return;
            Engine.quitRequested = true;
            Engine.Broadcast(Engine.Msg.OnApplicationQuit);
            PlayerPrefs.Save();
        }
    }
}
