// Stand-in for Bolt's core: run mode, callbacks, scene loads, entities, events, tokens and the network tick.
using System;
using System.Collections.Generic;
using System.Reflection;
using Bolt;
using Bolt.StandIn;
using BoltInternal;
using UdpKit;
using UdpKit.Platform;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

static class BoltRuntime {
    internal enum Mode { None, Server, Client, SinglePlayer }
    /// <summary>
    /// A fixed cap, given to a hosted session as ConnectionsMax, whereas Bolt takes its server
    /// connection limit from its settings.
    /// </summary>
    internal const int maxConnections = 7;
    internal static Mode mode;
    internal static int frame;
    internal static float step;
    internal static UdpEndPoint endPoint;
    internal static UdpPlatform platform;
    internal static BoltConnection server;
    internal static UdpSession hosted;
    internal static string scene;
    internal static IProtocolToken sceneToken;
    internal static readonly List<BoltConnection> connections = new List<BoltConnection>();
    internal static readonly List<BoltEntity> entities = new List<BoltEntity>();
    internal static readonly List<Type> tokenTypes = new List<Type>();
    internal static readonly Dictionary<string, UdpChannelName> channels = new Dictionary<string, UdpChannelName>();
    static readonly List<GameObject> globals = new List<GameObject>();
    static readonly List<Action> later = new List<Action>();
    static readonly Dictionary<(Type, Type), MethodInfo> onEvent = new Dictionary<(Type, Type), MethodInfo>();
    static readonly Dictionary<Type, Type> stateClasses = new Dictionary<Type, Type>();
    static ulong lastId;
    static uint lastConnection;
    static string loading;
    static IProtocolToken loadingToken;

    static BoltRuntime() { Engine.OnReset += Clear; }
    internal static void Init() { }

    static void Clear() {
        mode = Mode.None; frame = 0; lastId = 0; lastConnection = 0;
        server = null; hosted = null; platform = null; scene = loading = null; sceneToken = loadingToken = null;
        connections.Clear(); entities.Clear(); tokenTypes.Clear(); channels.Clear(); globals.Clear(); later.Clear();
        Loopback.Clear();
    }

    internal static void Try(Action a) {
        try { a(); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); } catch (Exception e) { Debug.LogException(e); }
    }

    // Every active, enabled global listener: the scenes' listeners and the global behaviours.
    internal static void Raise(Action<GlobalEventListenerBase> f) {
        foreach (var l in Object.FindObjectsOfType<GlobalEventListenerBase>()) if (l) Try(() => f(l));
    }

    static IEnumerable<Type> Types() {
        foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) {
            Type[] ts;
            try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = Array.FindAll(e.Types, t => t != null); }
            foreach (var t in ts) yield return t;
        }
    }

    internal static void Start(Mode m, UdpEndPoint ep) {
        if (mode != Mode.None) { Debug.LogError("Bolt is already running"); return; }
        Engine.FixedTick -= Tick; Engine.FixedTick += Tick;
        SceneManager.sceneLoaded -= SceneLoaded; SceneManager.sceneLoaded += SceneLoaded;
        mode = m; endPoint = ep; frame = 0; step = Time.fixedDeltaTime;
        // The global behaviours exist before BoltStartBegin: they register the token classes in it.
        foreach (var t in Types())
            if (t.IsDefined(typeof(BoltGlobalBehaviourAttribute), false) && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract) {
                // Every class with the attribute is created in every run mode and kept across
                // scenes, whereas Bolt's attribute can limit a behaviour to the server or the
                // client and to given scenes.
                var g = new GameObject(t.Name);
                Object.DontDestroyOnLoad(g);
                globals.Add(g);
                g.AddComponent(t);
            }
        Raise(l => l.BoltStartBegin());
        Raise(l => l.BoltStartDone());
        if (m != Mode.SinglePlayer) later.Add(() => Raise(l => l.ZeusConnected(endPoint)));
    }

    internal static void Shutdown() {
        if (mode == Mode.None) return;
        var done = new List<Action>();
        Raise(l => l.BoltShutdownBegin(done.Add));
        foreach (var c in connections) c.remote.disconnected = true;
        foreach (var e in entities.ToArray()) { Detach(e); Object.Destroy(e.gameObject); }
        foreach (var g in globals) Object.Destroy(g);
        mode = Mode.None; server = null; hosted = null; scene = loading = null;
        connections.Clear(); globals.Clear(); later.Clear(); Loopback.pending.Clear();
        foreach (var a in done) Try(a);
    }

    // One network tick per fixed step.
    static void Tick() {
        if (mode == Mode.None) return;
        var now = later.ToArray();
        later.Clear();
        foreach (var a in now) Try(a);
        frame++;
        foreach (var e in entities.ToArray()) {
            if (!e || !e.isAttached) continue;
            if (e.hasControl) e.Each(b => b.SimulateController());
            // The owner executes the queued commands; a controller that is not the owner runs them once too and sends them to the host.
            while (e.isAttached && e.commands.Count > 0) {
                var cmd = e.commands.Dequeue();
                // Each queued command runs exactly once with resetState false, so IsFirstExecution
                // is always true here, whereas Bolt replays a controller's commands after a server
                // correction, with IsFirstExecution false on those replays.
                cmd.IsFirstExecution = true;
                cmd.ServerFrame = frame;
                e.Each(b => b.ExecuteCommand(cmd, false));
                if (!e.isOwner && server != null) server.remote.commands.Add(cmd);
            }
            if (e.isAttached && e.isOwner) e.Each(b => b.SimulateOwner());
        }
    }

    // Token objects that cross a connection are written to a packet and read back into a new instance.
    internal static IProtocolToken Cross(IProtocolToken token) {
        if (token == null) return null;
        int id = tokenTypes.IndexOf(token.GetType());
        if (id < 0) throw new InvalidOperationException("Token class " + token.GetType() + " is not registered (BoltNetwork.RegisterTokenClass)");
        var p = new UdpPacket();
        p.WriteInt(id);
        token.Write(p);
        p.Position = 0;
        var copy = (IProtocolToken)Activator.CreateInstance(tokenTypes[p.ReadInt()]);
        copy.Read(p);
        return copy;
    }
    internal static void CrossFields(object o) {
        for (var t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(IProtocolToken).IsAssignableFrom(f.FieldType)) f.SetValue(o, Cross((IProtocolToken)f.GetValue(o)));
    }

    // Scenes: the token callbacks when a token was given, the plain ones otherwise. A client loads the scene its server has loaded.
    internal static void LoadScene(string name, IProtocolToken token) {
        if (!BoltNetwork.isServer) { Debug.LogError("LoadScene: only the server loads scenes"); return; }
        foreach (var c in connections) { c.remote.scene = name; c.remote.sceneToken = Cross(token); }
        Load(name, token);
    }
    internal static void Load(string name, IProtocolToken token) {
        scene = loading = name;
        sceneToken = loadingToken = token;
        if (token != null) Raise(l => l.SceneLoadLocalBegin(name, token)); else Raise(l => l.SceneLoadLocalBegin(name));
        SceneManager.LoadScene(name);
    }
    // As in Unity, the scene's objects start first; then its entities are attached (owned on the server) and SceneLoadLocalDone follows.
    static void SceneLoaded(Scene s, LoadSceneMode m) {
        if (mode == Mode.None || loading == null || s.name != loading) return;
        loading = null;
        new GameObject("BoltSceneLoad").AddComponent<SceneLoadDone>().token = loadingToken;
    }
    class SceneLoadDone : MonoBehaviour {
        internal IProtocolToken token;
        void Start() {
            Object.Destroy(gameObject);
            var s = gameObject.scene;
            if (mode == Mode.None || s != SceneManager.GetActiveScene()) return;
            foreach (var e in Object.FindObjectsOfType<BoltEntity>())
                if (!e.isAttached && e.gameObject.scene == s) Attach(e, null, BoltNetwork.isServer);
            if (token != null) Raise(l => l.SceneLoadLocalDone(s.name, token)); else Raise(l => l.SceneLoadLocalDone(s.name));
        }
    }

    // Entities.
    internal static BoltEntity Spawn(GameObject prefab, IProtocolToken token, Vector3 position, Quaternion rotation) {
        // A client gets null here, whereas Bolt lets a client instantiate entities that it then
        // owns.
        if (!BoltNetwork.isServer) { Debug.LogError("Instantiate: only the server creates entities here"); return null; }
        if (prefab == null || prefab.GetComponent<BoltEntity>() == null) throw new ArgumentException("Bolt prefab without a BoltEntity: " + prefab);
        var e = Object.Instantiate(prefab, position, rotation).GetComponent<BoltEntity>();
        Attach(e, token, true);
        return e;
    }
    // A proxy (owner false) comes with the state its owner has set.
    internal static void Attach(BoltEntity e, IProtocolToken token, bool owner, (string, object)[] values = null) {
        e.networkId = new NetworkId(++lastId);
        e.attachToken = token;
        e.isAttached = true;
        e.isOwner = owner;
        foreach (var b in e.GetComponents<EntityBehaviour>()) {
            if (b.StateType == null) continue;
            if (e.state == null) e.state = CreateState(b.StateType, e);
            b.SetState(e.state);
        }
        if (values != null) foreach (var (p, v) in values) SetState(e, p, v);
        entities.Add(e);
        e.Each(b => b.Attached());
        Raise(l => l.EntityAttached(e));
    }
    static IState CreateState(Type iface, BoltEntity e) {
        if (!stateClasses.TryGetValue(iface, out var type)) {
            foreach (var t in Types())
                if (!t.IsAbstract && typeof(NetworkState).IsAssignableFrom(t) && iface.IsAssignableFrom(t)) { type = t; break; }
            if (type == null) throw new InvalidOperationException("No NetworkState class implements " + iface);
            stateClasses[iface] = type;
        }
        var s = (NetworkState)Activator.CreateInstance(type);
        s.entity = e;
        return s;
    }
    // A property of the game's state class by name; its change callbacks fire.
    internal static void SetState(BoltEntity e, string property, object value) {
        var p = e.state?.GetType().GetProperty(property) ?? throw new ArgumentException(e.name + " has no state property " + property);
        if (value is IProtocolToken t) value = Cross(t);
        else if (value is IConvertible && !p.PropertyType.IsInstanceOfType(value)) value = Convert.ChangeType(value, p.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
        p.SetValue(e.state, value);
    }
    internal static void Detach(BoltEntity e) {
        // No Detached call reaches the entity's behaviours and no EntityDetached reaches the
        // listeners here, whereas Bolt raises both when an entity detaches.
        e.isAttached = false;
        entities.Remove(e);
        e.commands.Clear();
        if (e.controller != null) e.controller.remote.control.Remove(e);
        e.controller = null;
        foreach (var c in connections) c.remote.scope.Remove(e);
    }

    // Events: raised here at once when the targets include this peer; remote peers get a copy each.
    internal static void Send(Event ev, BoltConnection from) {
        bool isServer = BoltNetwork.isServer, local = false;
        var remotes = new List<BoltConnection>();
        var others = connections.FindAll(c => c != from);
        if (ev.kind == 0) {
            var t = ev.globalTargets;
            local = t == GlobalTargets.Everyone || (t == GlobalTargets.Others && from != null) || (t == GlobalTargets.OnlyServer && isServer)
                || (t == GlobalTargets.AllClients && !isServer) || (t == GlobalTargets.OnlySelf && from == null);
            if (t == GlobalTargets.Everyone || t == GlobalTargets.Others || t == GlobalTargets.AllClients || (t == GlobalTargets.OnlyServer && !isServer)) remotes = others;
        } else if (ev.kind == 1) {
            if (from != null) local = true;
            else if (ev.connection == null) Debug.LogWarning(ev.GetType().Name + " sent to no connection");
            else remotes.Add(ev.connection);
        } else {
            var e = ev.entity;
            if (e == null || !e.isAttached) { Debug.LogWarning(ev.GetType().Name + " sent for an entity that is not attached"); return; }
            var t = ev.entityTargets;
            bool ctl = e.hasControl, own = e.isOwner;
            local = t == EntityTargets.Everyone || (t == EntityTargets.EveryoneExceptOwner && !own) || (t == EntityTargets.EveryoneExceptController && !ctl)
                || (t == EntityTargets.OnlyController && ctl) || (t == EntityTargets.OnlyOwner && own) || (t == EntityTargets.OnlySelf && from == null)
                || (t == EntityTargets.EveryoneExceptOwnerAndController && !own && !ctl);
            if (t == EntityTargets.OnlyController) { if (e.controller != null && e.controller != from) remotes.Add(e.controller); }
            else if (t != EntityTargets.OnlyOwner && t != EntityTargets.OnlySelf) {
                bool exceptController = t == EntityTargets.EveryoneExceptController || t == EntityTargets.EveryoneExceptOwnerAndController;
                foreach (var c in others) if (c.remote.scope.Contains(e) && !(exceptController && c == e.controller)) remotes.Add(c);
            }
            // A client sends the entity's events through its server, which owns the entity.
            if (from == null && !own && server != null && t != EntityTargets.OnlySelf && !(t == EntityTargets.OnlyController && ctl)) remotes.Add(server);
        }
        foreach (var c in remotes) c.remote.events.Add(ev.Copy());
        if (!local) return;
        ev.RaisedBy = from;
        ev.FromSelf = from == null;
        if (ev.kind == 2) Deliver(ev, ev.entity.GetComponents<EntityBehaviour>());
        else Deliver(ev, Object.FindObjectsOfType<GlobalEventListenerBase>());
    }
    static void Deliver(Event ev, Component[] targets) {
        foreach (var l in targets) {
            if (!l) continue;
            var key = (l.GetType(), ev.GetType());
            if (!onEvent.TryGetValue(key, out var m))
                onEvent[key] = m = l.GetType().GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.Public, null, new[] { ev.GetType() }, null);
            if (m != null) Try(() => m.Invoke(l, new object[] { ev }));
        }
    }

    // Connections.
    internal static void Answer(UdpEndPoint ep, bool accept, IProtocolToken token) {
        var a = Loopback.pending.Find(x => x.endPoint == ep);
        if (a == null) { Debug.LogError("No connect request from " + ep); return; }
        Loopback.pending.Remove(a);
        if (!accept) { a.refused = true; a.refuseToken = Cross(token); return; }
        var c = a.connection = new BoltConnection { ConnectionId = ++lastConnection, RemoteEndPoint = ep, ConnectToken = a.token, AcceptToken = token };
        c.remote.acceptToken = Cross(token);
        c.remote.scene = scene;
        c.remote.sceneToken = Cross(sceneToken);
        if (!a.requesting) Connected(c);
    }
    internal static void Connected(BoltConnection c) {
        connections.Add(c);
        Raise(l => l.Connected(c));
    }
    internal static void Disconnect(BoltConnection c, IProtocolToken token, bool byRemote) {
        if (!connections.Remove(c)) return;
        if (byRemote) c.DisconnectToken = Cross(token); else c.remote.disconnectToken = Cross(token);
        c.remote.disconnected = true;
        foreach (var e in entities) if (e.controller == c) e.controller = null;
        if (c == server) server = null;
        Raise(l => l.Disconnected(c));
        // A client without its server stops.
        if (mode == Mode.Client) Shutdown();
    }

    // This peer as a client: the loopback's remote host answers on the next tick.
    internal static void Connect(UdpEndPoint ep, UdpSession session, IProtocolToken token) {
        if (mode != Mode.Client || server != null) { Debug.LogError("Connect: needs a running client without a server"); return; }
        later.Add(() => {
            if (Loopback.answer == HostAnswer.Accept) {
                var c = server = new BoltConnection { ConnectionId = ++lastConnection, RemoteEndPoint = ep, ConnectToken = token, AcceptToken = Cross(Loopback.answerToken) };
                c.remote.connectToken = Cross(token);
                Connected(c);
                if (Loopback.hostScene != null) Loopback.HostScene(Loopback.hostScene, Loopback.hostSceneToken);
            } else if (Loopback.answer == HostAnswer.Refuse) {
                var t = Cross(Loopback.answerToken);
                Raise(l => l.ConnectRefused(ep, t));
            } else {
                Raise(l => l.ConnectFailed(ep, token));
                if (session != null) Raise(l => l.SessionConnectFailed(session, token));
            }
        });
    }
}
