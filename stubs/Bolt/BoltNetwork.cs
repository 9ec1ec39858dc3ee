// Stand-in for Bolt's static front (BoltNetwork, BoltLauncher, BoltUtils, Zeus): one peer in this process.
using System;
using System.Collections.Generic;
using Bolt;
using Bolt.StandIn;
using UdpKit;
using UdpKit.Platform;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public sealed class BoltGlobalBehaviourAttribute : Attribute { }

public static class BoltNetwork {
    public static bool isRunning { get { return BoltRuntime.mode != BoltRuntime.Mode.None; } }
    public static bool isServer { get { return BoltRuntime.mode == BoltRuntime.Mode.Server || IsSinglePlayer; } }
    public static bool isClient { get { return BoltRuntime.mode == BoltRuntime.Mode.Client; } }
    public static bool IsSinglePlayer { get { return BoltRuntime.mode == BoltRuntime.Mode.SinglePlayer; } }
    public static bool isConnected { get { return BoltRuntime.connections.Count > 0; } }
    public static BoltConnection server { get { return BoltRuntime.server; } }
    public static IEnumerable<BoltConnection> connections { get { return BoltRuntime.connections.ToArray(); } }
    public static IEnumerable<BoltEntity> entities { get { return BoltRuntime.entities.ToArray(); } }
    public static int serverFrame { get { return BoltRuntime.frame; } }
    public static float serverTime { get { return BoltRuntime.frame * BoltRuntime.step; } }
    public static float frameDeltaTime { get { return Time.fixedDeltaTime; } }

    public static void RegisterTokenClass<T>() where T : IProtocolToken, new() {
        if (!BoltRuntime.tokenTypes.Contains(typeof(T))) BoltRuntime.tokenTypes.Add(typeof(T));
    }

    public static void LoadScene(string scene) { BoltRuntime.LoadScene(scene, null); }
    public static void LoadScene(string scene, IProtocolToken token) { BoltRuntime.LoadScene(scene, token); }

    public static void Connect(UdpEndPoint endpoint, IProtocolToken token) { BoltRuntime.Connect(endpoint, null, token); }
    public static void Connect(UdpSession session, IProtocolToken token) { BoltRuntime.Connect(session.WanEndPoint, session, token); }
    public static void Accept(UdpEndPoint endpoint, IProtocolToken acceptToken) { BoltRuntime.Answer(endpoint, true, acceptToken); }
    public static void Refuse(UdpEndPoint endpoint, IProtocolToken refuseToken) { BoltRuntime.Answer(endpoint, false, refuseToken); }

    public static BoltEntity Instantiate(PrefabId prefabId, IProtocolToken token) {
        var prefab = Resources.Load<GameObject>(prefabId.path);
        if (prefab == null) throw new ArgumentException("No prefab at Resources/" + prefabId.path + " for " + prefabId);
        return BoltRuntime.Spawn(prefab, token, prefab.transform.position, prefab.transform.rotation);
    }
    public static BoltEntity Instantiate(GameObject prefab, IProtocolToken token, Vector3 position, Quaternion rotation) {
        return BoltRuntime.Spawn(prefab, token, position, rotation);
    }
    public static void Detach(GameObject gameObject) {
        var e = gameObject.GetComponent<BoltEntity>();
        if (e != null && e.isAttached) BoltRuntime.Detach(e);
    }

    public static void SetHostInfo(string serverName, IProtocolToken token) {
        if (!isServer) { Debug.LogError("SetHostInfo: only a server has a session"); return; }
        var s = BoltRuntime.hosted ?? (BoltRuntime.hosted = new UdpSession { ConnectionsMax = BoltRuntime.maxConnections });
        s.HostName = serverName;
        s.WanEndPoint = BoltRuntime.endPoint;
        s.token = BoltRuntime.Cross(token);
    }

    /// <summary>
    /// The mode and priority are ignored here, whereas Bolt uses the mode to choose reliable or
    /// unreliable delivery for the channel.
    /// </summary>
    public static UdpChannelName CreateStreamChannel(string name, UdpChannelMode mode, int priority) {
        if (!BoltRuntime.channels.TryGetValue(name, out var c))
            BoltRuntime.channels[name] = c = new UdpChannelName(BoltRuntime.channels.Count + 1, name);
        return c;
    }
}

public static class BoltLauncher {
    public static void StartServer(UdpEndPoint endpoint) { BoltRuntime.Start(BoltRuntime.Mode.Server, endpoint); }
    public static void StartClient(UdpEndPoint endpoint) { BoltRuntime.Start(BoltRuntime.Mode.Client, endpoint); }
    public static void StartSinglePlayer() { BoltRuntime.Start(BoltRuntime.Mode.SinglePlayer, UdpEndPoint.Any); }
    public static void Shutdown() { BoltRuntime.Shutdown(); }
    public static void SetUdpPlatform(UdpPlatform platform) { BoltRuntime.platform = platform; }
}

public static class BoltUtils {
    // The session's host token, read back from a packet into a new instance.
    public static IProtocolToken GetProtocolToken(UdpSession session) { return BoltRuntime.Cross(session.token); }

    // The first T on the object or on its parents.
    public static T FindComponent<T>(GameObject gameObject) where T : Component {
        for (var t = gameObject.transform; t != null; t = t.parent) {
            var c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

public static class Zeus {
    // Lists the sessions the loopback advertises.
    public static void RequestSessionList() {
        // The list is built from the loopback's sessions, and SessionListUpdated runs before this
        // call returns, whereas Bolt gets the list from its matchmaking service and reports it
        // later.
        if (!BoltNetwork.isRunning) return;
        var map = new Map<Guid, UdpSession>();
        foreach (var s in Loopback.sessions) map.Add(s.Id, s);
        BoltRuntime.Raise(l => l.SessionListUpdated(map));
    }
}
