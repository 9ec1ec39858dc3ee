using UnityEngine;
using UnityEngine.StandIn;

// The objects of each scene, as Unity would load them from the scene file: only the
// objects, components and field values that the game's code reads. One file a group of scenes.
public static partial class Scenes {
    // The logo animation's length; its animation event at the end calls FinishedLogoAnimation.
    public const float logoClipLength = 3f;

    public static void Register() {
        Engine.RegisterScene(Boot.firstScene, Intro);
        RegisterMenus();
        RegisterLobby();
        RegisterMaps();
        RegisterModeMaps();
    }

    // The stand-in's Animator plays no clips, so the clip's end event is an Invoke of the same method.
    static void Intro() {
        GameObject canvas = new GameObject("IntroCanvas", typeof(AudioSource));
        canvas.AddComponent<IntroCanvas>().Invoke("FinishedLogoAnimation", logoClipLength);
    }

    // An inactive scene root: add its tree, then SetActive(true) runs the Awakes.
    public static GameObject Root(string name) {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    // A child object holding one component.
    public static T Add<T>(GameObject parent, string name) where T : Component {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g.AddComponent<T>();
    }

    // The menu music: kept across the menus and the lobby by AudioDontDestroyOnLoad (a later copy
    // destroys itself), destroyed by SceneLoader when a map loads.
    public static void MenuMusic() {
        GameObject music = Root("MenuMusic");
        music.AddComponent<AudioSource>().loop = true;
        music.AddComponent<AudioDontDestroyOnLoad>();
        music.SetActive(true);
    }
}
