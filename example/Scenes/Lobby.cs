using UnityEngine;
using UnityEngine.StandIn;

public static partial class Scenes {
    static void RegisterLobby() {
    }
}
