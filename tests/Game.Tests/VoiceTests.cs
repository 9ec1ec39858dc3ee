using System.Collections.Generic;
using System.Linq;
using Bolt;
using Bolt.StandIn;
using Dissonance.Integrations.BoltDissonance;
using Dissonance.Networking;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class VoiceTests : GameTest {
    // The player hosts from the menu and waits in the lobby until voice has started.
    void HostLobby() {
        Start();
        foreach (var c in new[] { "key Escape", "release Escape", "click MultiplayerMenu.HostGame", "click HostServerMenu.HostGame" }) Commands.Run(c);
        Engine.Run(1);
    }

    static void Hold(KeyCode k) { Engine.Press(k); Engine.Run(0.1f); }
    static void Let(KeyCode k) { Engine.Release(k); Engine.Run(0.1f); }

    // A remote player joins the lobby and introduces itself to voice with its team's token.
    static BoltConnection Join(string name) {
        var c = Loopback.Connect(new ConnectToken { playerName = name, gameVersion = GameData.gameVersion, password = "" }).connection;
        Send(c, PacketType.Handshake, name, "t" + Manager.singleton.FindPlayerManagerByConnection(c).playerTeam);
        return c;
    }
    static void Send(BoltConnection c, PacketType type, params string[] fields) {
        var e = DissonanceEvents.Create(c, ReliabilityModes.ReliableOrdered);
        e.DissonanceDataToken = new DissonanceBoltDataToken { data = Packet.Write(type, fields).ToArray() };
        Loopback.Raise(c, e);
    }
    // Who that remote peer heard speak, from the voice stream the server sent it.
    static List<string> Heard(BoltConnection c) {
        var r = new List<string>();
        foreach (var s in Loopback.Remote(c).streams)
            if (Packet.TryRead(new System.ArraySegment<byte>(s.Data), out var t, out var f) && t == PacketType.Voice) r.Add(f[0]);
        return r;
    }
    static List<string> Members() => BoltCommsNetwork.singleton.Comms.Players.Select(p => p.Name).ToList();
    static bool Speaking(string name) => BoltCommsNetwork.singleton.Comms.Players.Any(p => p.Name == name && p.IsSpeaking);

    void AssertTalking(int channel, bool icon) {
        var me = PlayerManager.my;
        var net = BoltCommsNetwork.singleton;
        Assert.Equal(channel, me.talkingChannel);
        Assert.Equal(channel == 0, net.globalBroadcast.enabled);
        Assert.All(net.teamBroadcasts, t => Assert.Equal(channel == 1, t.enabled));
        Assert.Equal(icon, me.lobbyPlayer.talkingIcon.sprite == me.lobbyPlayer.talkingIcons[1]);
    }

    [Fact]
    public void HoldingGTalksToAllAndTToTheTeamWithTheLobbyIndicator() {
        HostLobby();
        Assert.NotNull(BoltCommsNetwork.singleton.Server);
        Assert.NotNull(BoltCommsNetwork.singleton.Client);
        AssertTalking(-1, false);
        Hold(KeyCode.G);
        AssertTalking(0, true);
        Hold(KeyCode.T);
        AssertTalking(-1, false);
        Let(KeyCode.G);
        AssertTalking(1, true);
        Let(KeyCode.T);
        AssertTalking(-1, false);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void InAMatchTheTalkerIsListedWhileTheKeyIsHeld() {
        HostLobby();
        Commands.Run("click Lobby.Ready");
        Engine.Run(8);
        Transform list = GameHUD.singleton.voipChatListHolder;
        Engine.exceptions.Clear();
        Hold(KeyCode.T);
        Assert.Equal(1, list.childCount);
        Assert.Equal(PlayerManager.my.playerName, list.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(Color.green, list.GetComponentInChildren<UnityEngine.UI.Image>().color);
        Let(KeyCode.T);
        Assert.Equal(0, list.childCount);
        Hold(KeyCode.G);
        Assert.Equal(Color.black, list.GetComponentInChildren<UnityEngine.UI.Image>().color);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TeamTalkNeedsTeamsAndNobodyTalksWhileTheChatIsOpen() {
        HostLobby();
        Commands.Run("choose Lobby.gameModeDropdown Free For All");
        Hold(KeyCode.T);
        AssertTalking(-1, false);
        Let(KeyCode.T);
        Commands.Run("key Return");
        Assert.True(LobbyChatManager.singleton.isChatActive());
        Hold(KeyCode.G);
        AssertTalking(-1, false);
    }

    [Fact]
    public void ARemotePlayersTalkShowsOnItsRowOnlyWhenItReachesTheHost() {
        HostLobby();
        var c = Join("Bob");
        var bob = Manager.singleton.FindPlayerManagerByConnection(c);
        Assert.Equal(1, bob.playerTeam);
        var talk = IsTalkingEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        talk.isTalking = 0;
        Loopback.Raise(c, talk);
        Assert.Equal(0, bob.talkingChannel);
        Assert.Same(bob.lobbyPlayer.talkingIcons[1], bob.lobbyPlayer.talkingIcon.sprite);
        talk.isTalking = 1;
        Loopback.Raise(c, talk);
        Assert.Equal(1, bob.talkingChannel);
        Assert.Same(bob.lobbyPlayer.talkingIcons[0], bob.lobbyPlayer.talkingIcon.sprite);
    }

    [Fact]
    public void VoiceFromALoopbackClientReachesTheHostAndTheHostsReachesIt() {
        HostLobby();
        var c = Join("Bob");
        Engine.Frame();
        Assert.Contains("Bob", Members());
        Loopback.Stream(c, DissonanceBoltGlobalBehaviour.voiceChannel, Packet.Write(PacketType.Voice, "Bob", "").ToArray());
        Engine.Frame();
        Assert.True(Speaking("Bob"));
        Engine.Run(1);
        Assert.False(Speaking("Bob"));
        Assert.Empty(Heard(c));
        Hold(KeyCode.G);
        Assert.Contains(BoltCommsNetwork.singleton.Comms.LocalPlayerName, Heard(c));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TeamVoiceReachesOnlyTheTeamAndALeavingClientIsDropped() {
        HostLobby();
        var red = Join("Red");
        var blue = Join("Blue");
        Assert.Equal(0, Manager.singleton.FindPlayerManagerByConnection(blue).playerTeam);
        Loopback.Stream(red, DissonanceBoltGlobalBehaviour.voiceChannel, Packet.Write(PacketType.Voice, "Red", "").ToArray());
        Loopback.Stream(blue, DissonanceBoltGlobalBehaviour.voiceChannel, Packet.Write(PacketType.Voice, "Blue", "t0").ToArray());
        Hold(KeyCode.T);
        string host = BoltCommsNetwork.singleton.Comms.LocalPlayerName;
        Assert.Equal(new[] { "Red", host }, Heard(blue).Distinct());
        Assert.DoesNotContain("Blue", Heard(red));
        Assert.DoesNotContain(host, Heard(red));
        Let(KeyCode.T);
        // The host moves to team 1: its team voice now reaches Red, not Blue.
        Commands.Run("click Lobby.ChangeTeam");
        Loopback.Remote(red).streams.Clear();
        Loopback.Remote(blue).streams.Clear();
        Hold(KeyCode.T);
        Assert.Contains(host, Heard(red));
        Assert.DoesNotContain(host, Heard(blue));
        Loopback.Disconnect(red);
        Engine.Frame();
        Assert.DoesNotContain("Red", Members());
        Assert.Contains("Blue", Members());
        Assert.Empty(Engine.exceptions);
    }
}

public class SkillHudFadeTests : GameTest {
    [Fact]
    public void TheKeyBoxFadesOutOverAQuarterSecond() {
        Start();
        var hud = Object.Instantiate(Resources.Load<GameObject>("HUD/Game/SkillHUD")).GetComponent<SkillHud>();
        hud.fadeTextBackground();
        Engine.Run(0.125f);
        Assert.InRange(hud.inputTextBox.color.a, 0.3f, 0.7f);
        Engine.Run(0.2f);
        Assert.Equal(0, hud.inputTextBox.color.a);
        Assert.Equal(1, hud.skillImage.color.a);
    }
}
