using UnityEngine;
using UnityEngine.StandIn;

// The objects of each scene, as Unity would load them from the scene file: only the
// objects, components and field values that the game's code reads. One file a group of scenes.
public static partial class Scenes {
    public static void Register() {
        Engine.RegisterScene(Boot.firstScene, Intro);
        RegisterMenus();
        RegisterLobby();
        RegisterMaps();
    }

    static void Intro() {
        GameObject canvas = new GameObject("IntroCanvas", typeof(AudioSource));
        canvas.AddComponent<IntroCanvas>();
    }
}
