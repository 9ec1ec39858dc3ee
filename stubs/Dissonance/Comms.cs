// Stand-in for Dissonance's DissonanceComms, VoicePlayerState and Log: local name, access tokens, the players in the session and who is speaking.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dissonance {
    public class DissonanceComms : MonoBehaviour {
        string _localPlayerName;
        readonly HashSet<string> _tokens = new HashSet<string>();
        internal int tokenVersion;
        internal readonly List<VoicePlayerState> players = new List<VoicePlayerState>();
        // Broadcast triggers that asked to transmit since the network last sent.
        internal readonly List<VoiceBroadcastTrigger> transmitting = new List<VoiceBroadcastTrigger>();

        // A random id unless set, as no name is given by the game.
        public string LocalPlayerName {
            get => _localPlayerName ??= Guid.NewGuid().ToString();
            set => _localPlayerName = value;
        }
        public IReadOnlyList<VoicePlayerState> Players => players;
        internal IEnumerable<string> Tokens => _tokens;

        public void AddToken(string token) {
            if (token == null) throw new ArgumentNullException(nameof(token));
            if (_tokens.Add(token)) tokenVersion++;
        }
        public bool RemoveToken(string token) {
            if (token == null || !_tokens.Remove(token)) return false;
            tokenVersion++;
            return true;
        }
        public bool ContainsToken(string token) => token != null && _tokens.Contains(token);

        // The server's list of session members replaces ours.
        internal void SetPlayers(List<string> names) {
            players.RemoveAll(p => { if (names.Contains(p.Name)) return false; p.IsConnected = p.IsSpeaking = false; return true; });
            foreach (var n in names) if (players.Find(p => p.Name == n) == null) players.Add(new VoicePlayerState(n));
        }
        internal void Heard(string name) {
            var p = players.Find(x => x.Name == name);
            if (p == null) return;
            p.IsSpeaking = true;
            p.lastHeard = Time.unscaledTime;
        }
        // Speech stops when no voice packet came for half a second.
        internal void ExpireSpeech() {
            foreach (var p in players) if (p.IsSpeaking && Time.unscaledTime - p.lastHeard > 0.5f) p.IsSpeaking = false;
        }
    }

    public class VoicePlayerState {
        public string Name { get; }
        public bool IsConnected { get; internal set; } = true;
        public bool IsSpeaking { get; internal set; }
        internal float lastHeard;
        internal VoicePlayerState(string name) { Name = name; }
    }

    public static class Log {
        public static Exception CreatePossibleBugException(string message, string guid) =>
            new Exception("Error: " + message + ". This is probably a bug in the voice library (id " + guid + ").");
    }
}
