/*
 * Exposes a fixed game version label through a read-only static property.
 */
using UnityEngine;

public static class GameData {

    public static string gameVersion{get{return "v0.000.37a";}}

}
