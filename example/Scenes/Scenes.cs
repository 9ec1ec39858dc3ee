using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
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
        AudioSource source = music.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("SoundEffects/Universal/Music/MenuMusic");
        source.loop = true;
        music.AddComponent<AudioDontDestroyOnLoad>();
        music.SetActive(true);
    }

    // A menu screen: the music, then its canvas, inactive.
    static GameObject MenuCanvas() {
        MenuMusic();
        return Root("Canvas");
    }

    // The inactive map with its event system.
    static GameObject MapRoot() {
        GameObject map = Root("Map");
        Add<EventSystem>(map, "EventSystem");
        return map;
    }

    // The walls and the ceiling of a map halfWidth units each side of x = 0, from y = bottom to top.
    static void Walls(GameObject map, float halfWidth, float bottom, float top) {
        Box(map, "LeftWall", MapInfo.uncrossableWallLayerID, new Vector2(-halfWidth - 0.5f, (bottom + top) / 2), new Vector2(1, top - bottom));
        Box(map, "RightWall", MapInfo.uncrossableWallLayerID, new Vector2(halfWidth + 0.5f, (bottom + top) / 2), new Vector2(1, top - bottom));
        Box(map, "Ceiling", MapInfo.uncrossableWallLayerID, new Vector2(0, top + 0.5f), new Vector2(halfWidth * 2 + 2, 1));
    }

    // A floor, a wall or a one-way platform, by its layer.
    static void Box(GameObject map, string name, int layer, Vector2 position, Vector2 size) {
        BoxCollider2D box = Add<BoxCollider2D>(map, name);
        box.gameObject.layer = layer;
        box.transform.position = position;
        box.size = size;
    }

    static Transform Point(GameObject parent, string name, Vector2 position) {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent.transform);
        t.position = position;
        return t;
    }

    // The map's MapInfo with its limits (the same bounds as the walls) and the sudden death's offsets.
    static MapInfo AddMapInfo(GameObject map, float halfWidth, float bottom, float top) {
        MapInfo info = map.AddComponent<MapInfo>();
        SetField(info, "mapLimitsMax", Point(map, "MapLimitsMax", new Vector2(halfWidth, top)));
        SetField(info, "mapLimitsMin", Point(map, "MapLimitsMin", new Vector2(-halfWidth, bottom)));
        SetField(info, "_SuddenDeathPhase1LeftOffset", -halfWidth / 2);
        SetField(info, "_SuddenDeathPhase1RightOffset", halfWidth / 2);
        return info;
    }

    static TeamSpawnArea SpawnArea(GameObject map, string name, float x) {
        TeamSpawnArea area = Add<TeamSpawnArea>(map, name);
        area.transform.position = new Vector2(x, 2.5f);
        area.size = new Vector2(3.5f, 2.5f);
        area.OnValidate();
        return area;
    }

    // The following camera.
    static void MainCamera(GameObject map) {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.SetParent(map.transform);
        camera.transform.position = new Vector2(0, 6);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        Validate(camera.AddComponent<DynamicCamera>());
        camera.AddComponent<SpectatorController>();
    }

    // A serialized field the scene file holds.
    static void SetField(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // The values the editor computes (OnValidate) and saves with the scene.
    static void Validate(Component c) {
        c.GetType().GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(c, null);
    }
}
