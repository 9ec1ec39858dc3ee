using System.Linq;
using Bolt;
using Bolt.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// A match hosted from the lobby with remote players played by the loopback.
public abstract class MatchTest : NetTest {
    protected static GameModeBase Mode { get { return GameModeBase.singleton; } }
    protected static CharacterBase CharOf(string name) { return name == null ? PlayerManager.my.playerCharacter : PlayerOf(name).playerCharacter; }

    // Hosts, lets the remote players join and readies everyone in the given mode: the lobby loads the map.
    protected void HostMatch(int mode, params string[] peers) {
        Host();
        foreach (string p in peers) Peer.Run("connect " + p);
        Do("choose Lobby.gameModeDropdown " + mode);
        Do("click Lobby.Ready");
        foreach (string p in peers) Peer.Run("ready " + p);
        Do("wait 5.5");
        Assert.Equal(TeleportBrawlData.GameModesData.maps[TeleportBrawlData.GameModesData.gameModesList[mode].allowedMaps[0]], Scene);
    }

    // What a remote player's own SceneLoader does when the map is loaded: report finishedLoading.
    protected static void Loaded(params string[] peers) {
        foreach (string p in peers) {
            Peer.Run("loaded " + p);
            SetPlayerStateEvent e = SetPlayerStateEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
            e.state = (int)PlayerManager.status.finishedLoading;
            Loopback.Raise(Peer.Connection(p), e);
        }
        Do("wait 1");
    }

    // A remote player's pick from its selection screen.
    protected static void Pick(string peer, int character) {
        ChooseCharacterEvent e = ChooseCharacterEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        CharacterSelectionToken token = new CharacterSelectionToken();
        token.SetToken(new PlayerData.LoadoutData(character));
        e.characterSelectionToken = token;
        Loopback.Raise(Peer.Connection(peer), e);
    }

    protected static void Kill(CharacterBase victim, CharacterBase killer) { victim.DealDamage(killer, 1000, false); }

    protected static string[] Texts(Component root) { return root.GetComponentsInChildren<Text>().Where(t => t.enabled).Select(t => t.text).ToArray(); }
}

public class MatchTests : MatchTest {
}
