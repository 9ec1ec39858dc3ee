// Stand-in for Unity's old UNet high-level API (UnityEngine.Networking): only the shapes its integration files use; nothing is sent.
namespace UnityEngine.Networking {
    public class NetworkConnection { }

    // No UNet session runs in the stand-in, so no object is the local player unless told so.
    public class NetworkBehaviour : MonoBehaviour {
        public bool isLocalPlayer { get; set; }
    }
}
