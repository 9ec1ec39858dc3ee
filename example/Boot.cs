using UnityEngine;
using UnityEngine.StandIn;

// Plays the Unity player's start: a clean engine, the scenes the build holds, the game's
// [RuntimeInitializeOnLoadMethod] boot, then the first scene.
public static class Boot {
    public const string firstScene = "Intro";

    public static void Start() {
        Engine.Reset();
        Scenes.Register();
        Engine.Boot(firstScene, typeof(GameInitialization).Assembly);
    }
}
