// Stand-in for Unity's old UNet high-level API (UnityEngine.Networking): only the shapes its integration files use; nothing is sent.
namespace UnityEngine.Networking {
    public class NetworkConnection { }
    public class NetworkWriter { }
    public class NetworkReader { }

    // No UNet session runs in the stand-in, so no object is the local player unless told so.
    public class NetworkBehaviour : MonoBehaviour {
        public bool isLocalPlayer { get; set; }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }
}
