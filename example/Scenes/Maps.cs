using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The maps: a floor between two walls, one-way platforms, spawn points and areas, MapInfo and the
// following camera. "City Outskirts" adds a power-up spawner; "Tutorial" adds its game mode, the
// dummies' markers and the exit portal.
public static partial class Scenes {
    static void RegisterMaps() {
        Engine.RegisterScene("City Outskirts", CityOutskirts);
        Engine.RegisterScene("Inner City", () => Map(16, 8).SetActive(true));
        Engine.RegisterScene("Tutorial", Tutorial);
    }

    // The map, inactive, halfWidth units each side of x = 0, from y = -1 to 13, with that many
    // default spawn points spread from its left end.
    static GameObject Map(float halfWidth, int spawnCount) {
        GameObject map = MapRoot();
        Box(map, "Floor", MapInfo.floorLayerID, new Vector2(0, -0.5f), new Vector2(halfWidth * 2 + 2, 1));
        Walls(map, halfWidth, -1, 13);
        Box(map, "LeftPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(-halfWidth / 2, 3), new Vector2(6, 0.5f));
        Box(map, "RightPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(halfWidth / 2, 3), new Vector2(6, 0.5f));
        Box(map, "TopPlatform", MapInfo.oneWayPlatformLayerID, new Vector2(0, 6), new Vector2(8, 0.5f));

        MapInfo info = AddMapInfo(map, halfWidth, -1, 13);
        Transform spawns = Point(map, "DefaultSpawns", Vector2.zero);
        for (int i = 0; i < spawnCount; i++) Point(spawns.gameObject, "Spawn" + i, new Vector2(-halfWidth + 2 + i * (halfWidth - 2) / 3.5f, 0.5f));
        SetField(info, "defaultSpawnList", spawns);
        Transform[] teamSpawns = new Transform[2];
        info.teamSpawnAreas = new TeamSpawnArea[2];
        for (int t = 0; t < 2; t++) {
            float side = t == 0 ? -1 : 1, x = side * (halfWidth - 3.5f);
            teamSpawns[t] = Point(map, (t == 0 ? "Blue" : "Red") + "Spawns", Vector2.zero);
            for (int i = 0; i < 4; i++) Point(teamSpawns[t].gameObject, "Spawn" + i, new Vector2(x + side * (i - 1.5f), 0.5f));
            info.teamSpawnAreas[t] = SpawnArea(map, (t == 0 ? "Blue" : "Red") + "SpawnArea", x);
        }
        SetField(info, "TeamsSpawnList", teamSpawns);
        Validate(info);
        MainCamera(map);
        return map;
    }

    // One power-up spawner high on the left wall, out of the spawns' and the fights' way.
    static void CityOutskirts() {
        GameObject map = Map(20, 8);
        ModePlace(map, "PowerUpSpawner", -18, 10);
        ModeOpen(map, map.GetComponent<MapInfo>());
    }

    static void Tutorial() {
        GameObject map = Map(20, 1);
        GameObject modeObject = Root("TutorialGameMode");
        TutorialGameMode mode = modeObject.AddComponent<TutorialGameMode>();
        mode.blockTutorialSpawnPos = Point(map, "BlockTutorialSpawn", new Vector2(2, 0.5f));
        mode.attackDummyPos = Point(map, "AttackDummy", new Vector2(8, 0.5f));
        mode.dummySpawnPos = Point(map, "Dummy", new Vector2(12, 0.5f));
        mode.tutorialEnableUltimateChargePosition = Point(map, "EnableUltimateCharge", new Vector2(6, 0));
        mode.exitPortal = Point(map, "ExitPortal", new Vector2(18, 1)).gameObject;
        // The texts stand in the world beside what they teach; the mode writes those that name keys.
        GameObject texts = Point(map, "TutorialTexts", Vector2.zero).gameObject;
        mode.tutorialWalkText = Add<Text>(texts, "Walk");
        mode.tutorialJumpText = Add<Text>(texts, "Jump");
        mode.tutorialDoubleJumpText = Add<Text>(texts, "DoubleJump");
        mode.tutorialPlatformText = Add<Text>(texts, "Platform");
        mode.tutorialTeleportText = Add<Text>(texts, "Teleport");
        mode.tutorialBlockText = Add<Text>(texts, "Block");
        mode.basicAttackText = MapText(texts, "BasicAttack", "Attack with the left mouse button");
        mode.tutorialUltimateText = Add<Text>(texts, "Ultimate");
        mode.exitText = MapText(texts, "Exit", "Step into the portal to leave the tutorial");
        map.SetActive(true);
        modeObject.SetActive(true);
    }

    static Text MapText(GameObject parent, string name, string text) {
        Text t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }
}
