// Stand-in for Unity's SceneManagement: scenes are built by builders registered with the stand-in Engine.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager {
        internal static Scene active, ddol = new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 };
        internal static string pending;
        static int nextHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void Reset() { active = default; pending = null; }

        // Unloads every root object outside DontDestroyOnLoad, builds the named scene and raises sceneLoaded.
        internal static void Load(string sceneName) {
            int index = Engine.scenes.FindIndex(s => s.name == sceneName);
            // Loading continues after this error. The current scene's root objects are still
            // destroyed, an empty scene becomes active and sceneLoaded is raised, while Unity
            // leaves the current scene in place.
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            foreach (var g in Engine.objects.ToArray())
                if (g.transform.parent == null && g.sceneRef != ddol && g.sceneRef.handle != 0) Engine.DestroyNow(g);
            var scene = new Scene { handle = ++nextHandle, name = sceneName, buildIndex = index };
            foreach (var g in Engine.objects) if (g.sceneRef.handle == 0 && g.transform.parent == null) g.SetScene(scene);
            active = scene;
            if (index >= 0) {
                Engine.loadingScene = true;
                try { Engine.scenes[index].build(); } catch (Exception e) { Debug.LogException(e); } finally { Engine.loadingScene = false; }
            }
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}
