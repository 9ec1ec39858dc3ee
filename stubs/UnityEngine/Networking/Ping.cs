// Stand-in for Unity's Ping: no network here, so every ping is done at once with a time of 0 ms.
namespace UnityEngine {
    public sealed class Ping {
        public Ping(string address) { ip = address; }
        public string ip { get; }
        public bool isDone => true;
        public int time => 0;
    }
}
