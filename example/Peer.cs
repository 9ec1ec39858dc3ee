using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Bolt;
using Bolt.StandIn;
using UnityEngine;
using UnityEngine.StandIn;

// The example's "peer" commands: remote players played by the network stand-in's loopback.
// Remote clients of this server, by name: connect, team, chat, teamchat, ready, unready, pick,
// input, ping, loaded, leave, show. The remote host of this client: session, answer, drop,
// host-scene, host-player, host-state, host-destroy, show host.
public static class Peer {
    static readonly Dictionary<string, BoltConnection> peers = new Dictionary<string, BoltConnection>(StringComparer.OrdinalIgnoreCase);
    static readonly Dictionary<BoltConnection, string[]> held = new Dictionary<BoltConnection, string[]>();
    static readonly Dictionary<BoltConnection, int> shown = new Dictionary<BoltConnection, int>();

    static Peer() {
        Engine.OnReset += () => { peers.Clear(); held.Clear(); shown.Clear(); };
        // A client sends its input every network tick.
        Engine.FixedTick += () => { foreach (var h in held.ToArray()) Input(h.Key, h.Value); };
    }

    public static BoltConnection Connection(string name) {
        if (name == "host" && BoltNetwork.server != null) return BoltNetwork.server;
        if (!peers.TryGetValue(name, out var c)) throw new ArgumentException("no peer " + name);
        return c;
    }

    // Runs one peer command, prints and returns what it reports.
    public static string Run(string arguments) {
        string[] w = arguments.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string text = w.Length > 2 ? string.Join(" ", w.Skip(2)) : "";
        string report = w.Length == 0 ? "peer: connect|team|chat|teamchat|ready|unready|pick|input|ping|loaded|leave|show NAME ...; session|answer|drop|host-scene|host-player|host-state|host-destroy" : null;
        switch (w.Length == 0 ? "" : w[0]) {
            case "": break;
            case "connect": report = Connect(w[1], Arg(w, 2, "-") == "-" ? "" : w[2], Arg(w, 3, GameData.gameVersion)); break;
            case "team":
                int team = Team(w[2]);
                // The lobby's change-team button, or the late joiner's team selection canvas.
                if (Loopback.Remote(Connection(w[1])).scene == "Lobby") { var e = ChangeTeamEvent.Create(GlobalTargets.OnlyServer); e.team = team; Send(w[1], e); }
                else { var e = SelectTeamEvent.Create(GlobalTargets.OnlyServer); e.teamID = team; Send(w[1], e); }
                break;
            case "chat": { var e = ChatMessage.Create(GlobalTargets.Everyone); e.playerNetworkID = Mine(w[1]); e.Message = text; Send(w[1], e); break; }
            case "teamchat": { var e = ChatTeamMessage.Create(GlobalTargets.OnlyServer); e.playerNetworkID = Mine(w[1]); e.Message = text; Send(w[1], e); break; }
            case "ready": case "unready": {
                var e = SetPlayerStateEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
                e.state = (int)(w[0] == "ready" ? PlayerManager.status.ready : PlayerManager.status.unready);
                Send(w[1], e);
                break;
            }
            case "pick": {
                // The character selection screen's Select: a character id and up to three card ids.
                var e = ChooseCharacterEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
                var t = new CharacterSelectionToken { characterID = int.Parse(w[2]) };
                for (int i = 0; i < 3; i++) t.selectedCardsID[i] = int.Parse(Arg(w, 3 + i, "-1"));
                e.characterSelectionToken = t;
                Send(w[1], e);
                break;
            }
            case "input":
                string[] values = w.Skip(w.Length > 2 && w[2] == "once" ? 3 : 2).ToArray();
                if (w.Length > 2 && w[2] == "once") Input(Connection(w[1]), values);
                else if (values.Length == 0) held.Remove(Connection(w[1]));
                else held[Connection(w[1])] = values;
                break;
            case "ping": Loopback.SetPing(Connection(w[1]), Number(w[2]) / 1000f); break;
            case "loaded": Loaded(Connection(w[1])); break;
            case "leave": held.Remove(Connection(w[1])); Loopback.Disconnect(Connection(w[1]), w.Length > 2 ? Reason(w[2]) : null); break;
            case "show": report = Show(w[1]); break;
            case "session": report = Session(w[1], w.Skip(2)); break;
            case "answer":
                Loopback.answer = (HostAnswer)Enum.Parse(typeof(HostAnswer), w[1], true);
                Loopback.answerToken = Loopback.answer == HostAnswer.Refuse ? Reason(Arg(w, 2, "0")) : Accepted(w.Skip(2).ToArray());
                break;
            case "drop": Loopback.HostDisconnect(w.Length > 1 ? Reason(w[1]) : null); break;
            case "host-scene": {
                // The scene's name may have spaces; a last number is the game mode of its MapLoadToken.
                bool mode = w.Length > 2 && int.TryParse(w[^1], out _);
                Loopback.HostScene(string.Join(" ", w[1..(mode ? ^1 : ^0)]), mode ? new MapLoadToken { gameModeID = int.Parse(w[^1]) } : null);
                break;
            }
            case "host-player": {
                int id = Manager.singleton.PlayerManagerList.Select(p => p.playerID).DefaultIfEmpty(-1).Max() + 1;
                var token = new PlayerManagerAttachToken { playerName = w[1], playerID = id };
                Loopback.HostEntity(BoltPrefabs.PlayeManager, token, Arg(w, 3, "") == "mine", null, ("playerTeam", Team(Arg(w, 2, "0"))));
                break;
            }
            case "host-state": Loopback.HostState(Entity(w[1]), w[2], string.Join(" ", w.Skip(3))); break;
            case "host-destroy": Loopback.HostDestroy(Entity(w[1])); break;
            default: report = "peer: unknown " + w[0]; break;
        }
        if (report != null) Console.WriteLine(report);
        return report;
    }

    static string Arg(string[] w, int i, string otherwise) { return w.Length > i ? w[i] : otherwise; }
    static int Team(string s) { return s == "red" || s == "1" ? 1 : 0; }

    // An entity of the host on this client: a player's name for its PlayerManager, otherwise the object's name.
    static BoltEntity Entity(string name) {
        return BoltNetwork.entities.FirstOrDefault(e => e.name == name || (e.GetComponent<PlayerManager>() is PlayerManager p && p.playerName == name))
            ?? throw new ArgumentException("no entity " + name);
    }
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    static DisconnectToken Reason(string id) { return new DisconnectToken { disconnectReasonID = int.Parse(id) }; }

    // A remote client's connect request with its name, password and game version.
    static string Connect(string name, string password, string version) {
        var a = Loopback.Connect(new ConnectToken { playerName = name, password = password, gameVersion = version });
        if (a.connection != null) { peers[name] = a.connection; return name + " accepted"; }
        return name + (a.refused ? " refused: " + Describe(a.refuseToken) : " waiting");
    }

    static void Send(string name, Bolt.Event e) { Loopback.Raise(Connection(name), e); }

    // The entities the remote controls: its PlayerManager, its character.
    static IEnumerable<BoltEntity> Controlled(BoltConnection c) { return Loopback.Remote(c).control.Keys.Where(e => e && e.isAttached); }

    static NetworkId Mine(string name) {
        var e = Controlled(Connection(name)).FirstOrDefault(x => x.GetComponent<PlayerManager>());
        if (e == null) throw new InvalidOperationException(name + " controls no PlayerManager");
        return e.networkId;
    }

    // One command for the character this remote controls: Field=value pairs of ICharacterCommandsInput.
    static void Input(BoltConnection c, string[] values) {
        var entity = Controlled(c).FirstOrDefault(x => !x.GetComponent<PlayerManager>());
        if (entity == null) { held.Remove(c); Debug.LogWarning("peer input: the remote controls no character"); return; }
        var input = CharacterCommands.Create();
        foreach (var v in values) {
            string[] kv = v.Split('=');
            PropertyInfo p = typeof(ICharacterCommandsInput).GetProperty(kv[0]) ?? throw new ArgumentException("no input " + kv[0]);
            float[] n = p.PropertyType == typeof(Vector3) ? kv[1].Split(',').Select(Number).ToArray() : null;
            p.SetValue(input, n != null ? new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0) : Convert.ChangeType(kv[1], p.PropertyType, CultureInfo.InvariantCulture));
        }
        Loopback.QueueInput(c, entity, input);
    }

    // That client's scene loader: done loading the host's scene and, on a map, with a player
    // of its own (not a late joiner), it reports finishedLoading.
    static void Loaded(BoltConnection c) {
        Loopback.SceneLoaded(c);
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Lobby" && Manager.singleton.FindPlayerManagerByConnection(c) != null) {
            SetPlayerStateEvent e = SetPlayerStateEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
            e.state = (int)PlayerManager.status.finishedLoading;
            Loopback.Raise(c, e);
        }
    }

    // What the remote has received: its state, then the events since the last show.
    static string Show(string name) {
        var c = Connection(name);
        RemotePeer r = Loopback.Remote(c);
        shown.TryGetValue(c, out int from);
        shown[c] = r.events.Count;
        if (c == BoltNetwork.server)
            return string.Join("\n", r.events.Skip(from).Select(e => "  got " + Describe(e)).Prepend("host: scene " + r.scene + ", got " + r.commands.Count + " commands"));
        var lines = new List<string> {
            name + ": scene " + r.scene + ", controls " + string.Join(", ", Controlled(c).Select(e => e.name + " " + e.networkId))
                + ", sees " + r.scope.Count(e => e) + " entities" + (r.disconnected ? ", disconnected " + Describe(r.disconnectToken) : ""),
            "  accepted with " + Describe(r.acceptToken) };
        lines.AddRange(r.events.Skip(from).Select(e => "  got " + Describe(e)));
        return string.Join("\n", lines);
    }

    static string Describe(object o) {
        if (o == null) return "no token";
        return o.GetType().Name + " " + string.Join(" ", o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(f => f.Name + "=" + f.GetValue(o)));
    }

    // A session the remote host lists: name, then key=value of mode, map, players, max, password, progress, version, address.
    static string Session(string hostName, IEnumerable<string> pairs) {
        var o = pairs.Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
        string Get(string k, string otherwise) { return o.TryGetValue(k, out var v) ? v : otherwise; }
        var token = new SessionInfoToken {
            gameVersion = Get("version", GameData.gameVersion), gameModeID = byte.Parse(Get("mode", "0")), mapID = byte.Parse(Get("map", "0")),
            hasPassword = bool.Parse(Get("password", "false")), gameInProgress = bool.Parse(Get("progress", "false")) };
        Loopback.AddSession(hostName, token, int.Parse(Get("players", "0")), int.Parse(Get("max", "7")), Get("address", "127.0.0.1:15937"));
        if (Loopback.answerToken == null) Loopback.answerToken = Accepted(new string[0]);
        return "session " + hostName + " listed";
    }

    // The host's accept token; a mode and map mean a game is in progress.
    static ConnectionAcceptedToken Accepted(string[] modeAndMap) {
        return new ConnectionAcceptedToken { gameInProgress = modeAndMap.Length > 1, gameModeID = byte.Parse(Arg(modeAndMap, 0, "0")), mapID = byte.Parse(Arg(modeAndMap, 1, "0")) };
    }
}
