// Stand-in for Dissonance's BaseCommsNetwork: starts the server and/or client and drives them each frame.
using System;
using Dissonance.Networking.Client;
using Dissonance.Networking.Server;
using UnityEngine;

namespace Dissonance.Networking {
    public abstract class BaseCommsNetwork<TServer, TClient, TPeer> : MonoBehaviour
        where TServer : BaseServer<TServer, TClient, TPeer>
        where TClient : BaseClient<TServer, TClient, TPeer>
        where TPeer : struct, IEquatable<TPeer> {
        DissonanceComms _comms;

        public TServer Server { get; private set; }
        public TClient Client { get; private set; }
        public DissonanceComms Comms {
            get {
                if (!_comms) _comms = GetComponent<DissonanceComms>();
                if (!_comms) _comms = FindObjectOfType<DissonanceComms>();
                return _comms;
            }
        }

        protected abstract TServer CreateServer();
        protected abstract TClient CreateClient();
        protected virtual void Initialize() { }
        protected virtual void Awake() => Initialize();

        // Host: a server plus a local client that talks to it through the integration.
        public void InitializeAsServer() {
            Stop();
            Server = CreateServer();
            Client = CreateClient();
            Server.Connect();
            Client.Connect();
        }
        public void InitializeAsClient() {
            Stop();
            Client = CreateClient();
            Client.Connect();
        }

        protected virtual void Update() {
            Server?.Update();
            Client?.Update();
            var c = Comms;
            if (c) c.transmitting.Clear();
        }

        protected virtual void OnDestroy() => Stop();

        void Stop() {
            Client?.Disconnect();
            Server?.Disconnect();
            Client = null; Server = null;
        }
    }
}
