// Stand-in for Dissonance's VoiceBroadcastTrigger: while enabled it stands for an open microphone and transmits every frame.
using UnityEngine;

namespace Dissonance {
    public class VoiceBroadcastTrigger : MonoBehaviour {
        // Empty: heard by everyone. Otherwise the local player must hold this token, and only holders hear it.
        public string token = "";
        DissonanceComms _comms;

        void Update() {
            if (!_comms) _comms = FindObjectOfType<DissonanceComms>();
            if (!_comms || (!string.IsNullOrEmpty(token) && !_comms.ContainsToken(token))) return;
            if (!_comms.transmitting.Contains(this)) _comms.transmitting.Add(this);
        }
    }
}
