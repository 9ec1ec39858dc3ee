using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The maps of the objective modes, built like the others (floor, walls, spawns and areas, MapInfo,
// camera) with the map elements placed from their prefabs (Resources/MapElements).
// DominionTest holds the payload, the capture point and every other map element.
public static partial class Scenes {
    static void RegisterModeMaps() {
        Engine.RegisterScene("DominionTest", DominionTest);
        Engine.RegisterScene("PayloadOnly", PayloadOnly);
        Engine.RegisterScene("CapturePointOnly", CapturePointOnly);
    }

    static void DominionTest() {
        GameObject map = ModeMap(30, "ScoreCanvas", out MapInfo info);
        // A pit with a kill zone at its bottom, bridged by a breakable pad.
        Box(map, "Floor", MapInfo.floorLayerID, new Vector2(-8.5f, -0.5f), new Vector2(45, 1));
        Box(map, "FloorRight", MapInfo.floorLayerID, new Vector2(23.5f, -0.5f), new Vector2(15, 1));
        Box(map, "PitBottom", MapInfo.floorLayerID, new Vector2(15, -5.5f), new Vector2(2, 1));
        ModePlace(map, "KillZone", 15, -3);
        ModePlace(map, "BreakablePad", 15, -0.25f);
        Box(map, "LeftPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(-10, 3), new Vector2(6, 0.5f));
        Box(map, "RightPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(10, 3), new Vector2(6, 0.5f));
        ModePlace(map, "PowerUpSpawner", -10, 3.25f);
        ModePlace(map, "PowerUpSpawner", 10, 3.25f);
        ModePlace(map, "CapturePoint", 0, 5);
        Payload payload = ModePlace(map, "Payload", 0, 0).GetComponentInChildren<Payload>(true);
        payload.payloadIndicator = Add<Slider>(map.transform.Find("ScoreCanvas").gameObject, "PayloadIndicator");
        payload.payloadIndicator.minValue = -12;
        payload.payloadIndicator.maxValue = 12;
        ModePlace(map, "FlameTrap", -6, 0);
        ModePlace(map, "Elevator", -16, 0.25f);
        ModePlace(map, "TeleportPad", -19, 0.1f).transform.Find("Destination").position = new Vector2(0, 6.5f);
        ModePlace(map, "TeleportPad", 19, 0.1f).transform.Find("Destination").position = new Vector2(0, 6.5f);
        ModePlace(map, "SpawnBlock", -22, 3);
        ModePlace(map, "SpawnBlock", 22, 3);
        Validate(ModePlace(map, "Building", 6, 1.5f).GetComponent<BuildingArea>());
        ModePlace(map, "Background/Space", 0, 10).GetComponent<BackgroungEntitySpace>().UpdateFields();
        ModeOpen(map, info);
    }

    static void PayloadOnly() {
        GameObject map = ModeMap(30, "PayloadCanvas", out MapInfo info);
        Box(map, "Floor", MapInfo.floorLayerID, new Vector2(0, -0.5f), new Vector2(62, 1));
        // The walkway's door opens at the first checkpoint.
        Box(map, "Walkway", MapInfo.oneWayPlatformLayerID, new Vector2(-8, 6), new Vector2(12, 0.5f));
        Box(map, "Door", MapInfo.uncrossableWallLayerID, new Vector2(-8, 7.5f), new Vector2(0.5f, 3));
        OnlyPayload payload = ModePlace(map, "OnlyPayload", 0, 0).GetComponentInChildren<OnlyPayload>(true);
        payload.blueSpawn = map.transform.Find("BlueSpawn").gameObject;
        payload.redSpawn = map.transform.Find("RedSpawn").gameObject;
        // The spawns' places: blue's first, blue's after the first checkpoint, red's.
        payload.spawnTransforms = new[] { Point(map, "BlueStart", new Vector2(-26, 2.5f)), Point(map, "BlueForward", new Vector2(-12, 2.5f)), Point(map, "RedStart", new Vector2(26, 2.5f)) };
        payload.doorColliders = new[] { map.transform.Find("Door").GetComponent<BoxCollider2D>() };
        payload.payloadIndicator = map.transform.Find("PayloadCanvas/PayloadIndicator").GetComponent<Slider>();
        ModePlace(map, "Airship", 5, 0);
        ModeOpen(map, info);
    }

    static void CapturePointOnly() {
        GameObject map = ModeMap(20, "ScoreCanvas", out MapInfo info);
        Box(map, "Floor", MapInfo.floorLayerID, new Vector2(0, -0.5f), new Vector2(42, 1));
        Box(map, "LeftPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(-8, 3), new Vector2(6, 0.5f));
        Box(map, "RightPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(8, 3), new Vector2(6, 0.5f));
        ModePlace(map, "CapturePoint1", 0, 0.25f);
        ModeOpen(map, info);
    }

    // The inactive map, halfWidth units each side of x = 0, from y = -6 to 14: walls, ceiling, the
    // mode's canvas, eight default spawns, a spawn object a team (area on it, points under it), the
    // camera. The floor is the caller's.
    static GameObject ModeMap(float halfWidth, string canvas, out MapInfo info) {
        GameObject map = MapRoot();
        Walls(map, halfWidth, -6, 14);
        ModePlace(map, "UI/" + canvas, 0, 0);

        info = AddMapInfo(map, halfWidth, -6, 14);
        Transform spawns = Point(map, "DefaultSpawns", Vector2.zero);
        for (int i = 0; i < 8; i++) Point(spawns.gameObject, "Spawn" + i, new Vector2((i - 3.5f) * 2.5f, 0.5f));
        SetField(info, "defaultSpawnList", spawns);
        Transform[] teamSpawns = new Transform[2];
        info.teamSpawnAreas = new TeamSpawnArea[2];
        for (int t = 0; t < 2; t++) {
            float x = (t == 0 ? -1 : 1) * (halfWidth - 4);
            TeamSpawnArea area = info.teamSpawnAreas[t] = SpawnArea(map, t == 0 ? "BlueSpawn" : "RedSpawn", x);
            teamSpawns[t] = Point(area.gameObject, "Points", new Vector2(x, 0.5f));
            for (int i = 0; i < 4; i++) Point(teamSpawns[t].gameObject, "Spawn" + i, new Vector2(x + i - 1.5f, 0.5f));
        }
        SetField(info, "TeamsSpawnList", teamSpawns);
        MainCamera(map);
        return map;
    }

    // MapInfo's bounds and spawns, then the map's Awakes, then the buildings and power-up spawners
    // it lists (found among active objects only).
    static void ModeOpen(GameObject map, MapInfo info) {
        Validate(info);
        map.SetActive(true);
        Validate(info);
    }

    static GameObject ModePlace(GameObject map, string prefab, float x, float y) {
        GameObject original = Resources.Load<GameObject>("MapElements/" + prefab);
        GameObject g = Object.Instantiate(original, map.transform);
        g.name = original.name;
        g.transform.position = new Vector2(x, y);
        return g;
    }
}
