// Stand-in for Bolt's BoltEntity and BoltConnection: entities owned by this peer, connections played by the loopback.
using System.Collections.Generic;
using Bolt;
using Bolt.StandIn;
using UdpKit;
using UnityEngine;

public class BoltEntity : MonoBehaviour {
    public NetworkId networkId { get; internal set; }
    public bool isAttached { get; internal set; }
    public bool isOwner { get; internal set; }
    public bool hasControl { get; internal set; }
    public BoltConnection controller { get; internal set; }
    public bool isControlled { get { return hasControl || controller != null; } }
    public bool isControllerOrOwner { get { return hasControl || isOwner; } }
    public IProtocolToken attachToken { get; internal set; }
    public IProtocolToken controlGainedToken { get; internal set; }
    public IProtocolToken controlLostToken { get; internal set; }
    internal readonly Queue<Command> commands = new Queue<Command>();
    internal IState state;

    bool Owned(string what) {
        if (isAttached && isOwner) return true;
        Debug.LogError(what + ": " + name + " is not an attached entity owned by this peer");
        return false;
    }
    internal void Each(System.Action<EntityBehaviour> f) {
        foreach (var b in GetComponents<EntityBehaviour>()) BoltRuntime.Try(() => f(b));
    }
    void LoseLocal(IProtocolToken token) {
        hasControl = false;
        controlLostToken = token;
        commands.Clear();
        Each(b => b.ControlLost());
    }
    internal void LoseRemote(IProtocolToken token) {
        controller.remote.control.Remove(this);
        controller.remote.controlLostToken = BoltRuntime.Cross(token);
        controller = null;
        commands.Clear();
    }

    public void TakeControl(IProtocolToken token = null) {
        if (!Owned("TakeControl") || hasControl) return;
        if (controller != null) LoseRemote(null);
        hasControl = true;
        controlGainedToken = token;
        Each(b => b.ControlGained());
    }
    public void ReleaseControl(IProtocolToken token = null) {
        if (Owned("ReleaseControl") && hasControl) LoseLocal(token);
    }
    public void AssignControl(BoltConnection connection, IProtocolToken token = null) {
        if (!Owned("AssignControl")) return;
        if (connection == null) { Debug.LogError("AssignControl: no connection given for " + name); return; }
        if (hasControl) LoseLocal(null);
        else if (controller != null && controller != connection) LoseRemote(null);
        controller = connection;
        controlGainedToken = token;
        connection.remote.control[this] = BoltRuntime.Cross(token);
    }
    public void RevokeControl(IProtocolToken token = null) {
        if (!Owned("RevokeControl")) return;
        if (hasControl) LoseLocal(token);
        else if (controller != null) LoseRemote(token);
    }

    public void SetScope(BoltConnection connection, bool inScope) {
        if (connection == null || !Owned("SetScope")) return;
        if (inScope) connection.remote.scope.Add(this); else connection.remote.scope.Remove(this);
    }
    public void SetScopeAll(bool inScope) {
        foreach (var c in BoltRuntime.connections) SetScope(c, inScope);
    }

    public void QueueInput(INetworkCommandData data) {
        if (!hasControl) { Debug.LogError("QueueInput: this peer does not control " + name); return; }
        commands.Enqueue(data.RootCommand);
    }

    void OnDestroy() {
        if (isAttached) BoltRuntime.Detach(this);
    }
}

public class BoltConnection {
    public uint ConnectionId { get; internal set; }
    public UdpEndPoint RemoteEndPoint { get; internal set; }
    public IProtocolToken ConnectToken { get; internal set; }
    public IProtocolToken AcceptToken { get; internal set; }
    public IProtocolToken DisconnectToken { get; internal set; }
    public float PingAliased { get; internal set; }
    internal readonly RemotePeer remote = new RemotePeer();

    public void Disconnect(IProtocolToken token = null) { BoltRuntime.Disconnect(this, token, false); }
    /// <summary>
    /// Empty body, so the rate is ignored here, whereas Bolt uses it to cap how fast stream data
    /// goes out on the connection.
    /// </summary>
    public void SetStreamBandwidth(int bytesPerSecond) { }
    public void StreamBytes(UdpChannelName channel, byte[] data) {
        // Bolt sends the bytes over the channel to the remote peer; here a copy is only added to
        // the connection's remote stream list.
        remote.streams.Add(new UdpStreamData { Channel = channel, Data = (byte[])data.Clone() });
    }
    public override string ToString() { return "[Connection " + ConnectionId + " " + RemoteEndPoint + "]"; }
}
