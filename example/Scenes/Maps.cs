using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The maps: a floor between two walls, one-way platforms, spawn points and areas, MapInfo and the
// following camera. "Tutorial" adds its game mode, the dummies' markers and the exit portal.
public static partial class Scenes {
    static void RegisterMaps() {
        Engine.RegisterScene("City Outskirts", () => Map(20, 8).SetActive(true));
        Engine.RegisterScene("Inner City", () => Map(16, 8).SetActive(true));
        Engine.RegisterScene("Tutorial", Tutorial);
    }

    // The map, inactive, halfWidth units each side of x = 0, from y = -1 to 13, with that many
    // default spawn points spread from its left end.
    static GameObject Map(float halfWidth, int spawnCount) {
        GameObject map = Root("Map");
        Add<EventSystem>(map, "EventSystem");
        MapBox(map, "Floor", MapInfo.floorLayerID, new Vector2(0, -0.5f), new Vector2(halfWidth * 2 + 2, 1));
        MapBox(map, "LeftWall", MapInfo.uncrossableWallLayerID, new Vector2(-halfWidth - 0.5f, 6), new Vector2(1, 14));
        MapBox(map, "RightWall", MapInfo.uncrossableWallLayerID, new Vector2(halfWidth + 0.5f, 6), new Vector2(1, 14));
        MapBox(map, "Ceiling", MapInfo.uncrossableWallLayerID, new Vector2(0, 13.5f), new Vector2(halfWidth * 2 + 2, 1));
        MapBox(map, "LeftPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(-halfWidth / 2, 3), new Vector2(6, 0.5f));
        MapBox(map, "RightPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(halfWidth / 2, 3), new Vector2(6, 0.5f));
        MapBox(map, "TopPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(0, 6), new Vector2(8, 0.5f));

        MapInfo info = map.AddComponent<MapInfo>();
        MapSet(info, "mapLimitsMax", MapPoint(map, "MapLimitsMax", new Vector2(halfWidth, 13)));
        MapSet(info, "mapLimitsMin", MapPoint(map, "MapLimitsMin", new Vector2(-halfWidth, -1)));
        MapSet(info, "_SuddenDeathPhase1LeftOffset", -halfWidth / 2);
        MapSet(info, "_SuddenDeathPhase1RightOffset", halfWidth / 2);
        Transform spawns = MapPoint(map, "DefaultSpawns", Vector2.zero);
        for (int i = 0; i < spawnCount; i++) MapPoint(spawns.gameObject, "Spawn" + i, new Vector2(-halfWidth + 2 + i * (halfWidth - 2) / 3.5f, 0.5f));
        MapSet(info, "defaultSpawnList", spawns);
        Transform[] teamSpawns = new Transform[2];
        info.teamSpawnAreas = new TeamSpawnArea[2];
        for (int t = 0; t < 2; t++) {
            float side = t == 0 ? -1 : 1, x = side * (halfWidth - 3.5f);
            teamSpawns[t] = MapPoint(map, (t == 0 ? "Blue" : "Red") + "Spawns", Vector2.zero);
            for (int i = 0; i < 4; i++) MapPoint(teamSpawns[t].gameObject, "Spawn" + i, new Vector2(x + side * (i - 1.5f), 0.5f));
            TeamSpawnArea area = info.teamSpawnAreas[t] = Add<TeamSpawnArea>(map, (t == 0 ? "Blue" : "Red") + "SpawnArea");
            area.transform.position = new Vector2(x, 2.5f);
            area.size = new Vector2(3.5f, 2.5f);
            area.OnValidate();
        }
        MapSet(info, "TeamsSpawnList", teamSpawns);
        MapValidate(info);

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.SetParent(map.transform);
        camera.transform.position = new Vector2(0, 6);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        MapValidate(camera.AddComponent<DynamicCamera>());
        camera.AddComponent<SpectatorController>();
        return map;
    }

    static void Tutorial() {
        GameObject map = Map(20, 1);
        GameObject modeObject = Root("TutorialGameMode");
        TutorialGameMode mode = modeObject.AddComponent<TutorialGameMode>();
        mode.blockTutorialSpawnPos = MapPoint(map, "BlockTutorialSpawn", new Vector2(2, 0.5f));
        mode.attackDummyPos = MapPoint(map, "AttackDummy", new Vector2(8, 0.5f));
        mode.dummySpawnPos = MapPoint(map, "Dummy", new Vector2(12, 0.5f));
        mode.tutorialEnableUltimateChargePosition = MapPoint(map, "EnableUltimateCharge", new Vector2(6, 0));
        mode.exitPortal = MapPoint(map, "ExitPortal", new Vector2(18, 1)).gameObject;
        // The texts stand in the world beside what they teach.
        GameObject texts = MapPoint(map, "TutorialTexts", Vector2.zero).gameObject;
        mode.tutorialWalkText = MapText(texts, "Walk", "Walk with A and D");
        mode.tutorialJumpText = MapText(texts, "Jump", "Jump with Space");
        mode.tutorialDoubleJumpText = MapText(texts, "DoubleJump", "Press Space again in the air to double jump");
        mode.tutorialPlatformText = MapText(texts, "Platform", "Hold S and press Space to drop through a platform");
        mode.tutorialTeleportText = MapText(texts, "Teleport", "Teleport with the right mouse button");
        mode.tutorialBlockText = MapText(texts, "Block", "Block attacks with Left Shift");
        mode.basicAttackText = MapText(texts, "BasicAttack", "Attack with the left mouse button");
        mode.tutorialUltimateText = MapText(texts, "Ultimate", "Your ultimate is ready: press R");
        mode.exitText = MapText(texts, "Exit", "Step into the portal to leave the tutorial");
        map.SetActive(true);
        modeObject.SetActive(true);
    }

    static void MapBox(GameObject map, string name, int layer, Vector2 position, Vector2 size) {
        BoxCollider2D box = Add<BoxCollider2D>(map, name);
        box.gameObject.layer = layer;
        box.transform.position = position;
        box.size = size;
    }

    static Transform MapPoint(GameObject parent, string name, Vector2 position) {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent.transform);
        t.position = position;
        return t;
    }

    static Text MapText(GameObject parent, string name, string text) {
        Text t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    // A serialized field the scene file holds.
    static void MapSet(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // The values the editor computes (OnValidate) and saves with the scene.
    static void MapValidate(Component c) {
        c.GetType().GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(c, null);
    }
}
