// Stand-in for Bolt's global callbacks base: every active enabled listener receives the network callbacks.
using System;
using Bolt;
using UdpKit;
using UnityEngine;

namespace BoltInternal {
    public abstract class GlobalEventListenerBase : MonoBehaviour {
        public virtual void BoltStartBegin() { }
        public virtual void BoltStartDone() { }
        public virtual void BoltShutdownBegin(AddCallback registerDoneCallback) { }
        public virtual void ZeusConnected(UdpEndPoint endpoint) { }
        public virtual void SessionListUpdated(Map<Guid, UdpSession> sessionList) { }
        public virtual void SessionConnectFailed(UdpSession session, IProtocolToken token) { }
        public virtual void ConnectRequest(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void ConnectFailed(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void ConnectRefused(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void Connected(BoltConnection connection) { }
        public virtual void Disconnected(BoltConnection connection) { }
        public virtual void EntityAttached(BoltEntity entity) { }
        public virtual void SceneLoadLocalBegin(string scene) { }
        public virtual void SceneLoadLocalBegin(string scene, IProtocolToken token) { }
        public virtual void SceneLoadLocalDone(string scene) { }
        public virtual void SceneLoadLocalDone(string scene, IProtocolToken token) { }
        public virtual void SceneLoadRemoteDone(BoltConnection connection) { }
        public virtual void StreamDataReceived(BoltConnection connection, UdpStreamData data) { }
    }
}
