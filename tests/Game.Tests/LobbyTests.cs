/*
 * Covers hosting and the lobby: starting a server from the main menu, accepting and refusing
 * clients, team assignment, mode choice, the ready countdown, kicks, and a joiner arriving after
 * the map has loaded. NetTest holds the shared steps. ToMenu boots the game and types a player
 * name. HostFromMenu fills the host form and waits for the lobby. The remaining helpers map a peer
 * name to its connection record, its events, its PlayerManager and the advertised session token.
 * Remote players are driven by Peer.Run commands, whose replies, such as "Ana accepted", are
 * asserted directly.
 */
using System.Collections.Generic;
using System.Linq;
using Bolt.Matchmaking;
using Bolt.StandIn;
using UdpKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Hosting and joining from the main menu, with remote players played by the example's peer commands.
public abstract class NetTest : GameTest {
    /// <summary>
    /// This is the loopback record of what the server sent that peer: events, scope, control,
    /// tokens and scene.
    /// </summary>
    protected static RemotePeer Remote(string name) { return Loopback.Remote(Peer.Connection(name)); }
    protected static IEnumerable<T> Got<T>(string name) { return Remote(name).events.OfType<T>(); }
    /// <summary>
    /// Returns null until the peer has a PlayerManager; a late joiner only gets one after picking a
    /// team.
    /// </summary>
    protected static PlayerManager PlayerOf(string name) { return Manager.singleton.FindPlayerManagerByConnection(Peer.Connection(name)); }
    protected static SessionInfoToken Advertised { get { return (SessionInfoToken)BoltUtils.GetProtocolToken(BoltMatchmaking.CurrentSession); } }

    protected void ToMenu(string playerName = "Hal") {
        Start();
        Do("key Escape");
        Do("release Escape");
        Do("type MultiplayerMenu.playerNameInput " + playerName);
    }

    // From the main menu: host, then frames for the lobby's Start (the host's row) and the voice server.
    protected static void HostFromMenu(string password, string sessionName, string port = "15937") {
        Do("click MultiplayerMenu.HostGame");
        Do("type HostServerMenu.portInputField " + port);
        Do("type HostServerMenu.sessionNameField " + sessionName);
        Do("type HostServerMenu.passwordField " + password);
        Do("click HostServerMenu.HostGame");
        // Half a second covers those frames, so callers can assert on the lobby right away.
        Do("wait 0.5");
    }

    protected void Host(string password = "") {
        ToMenu();
        HostFromMenu(password, "Den");
    }

    protected static void Key(string key) {
        Do("key " + key);
        Do("release " + key);
    }

    // The lobby rows' names, in their order.
    protected static string[] Rows { get { return Lobby.singleton.playerList.Cast<Transform>().Select(t => t.GetComponent<LobbyPlayer>().playerNameField.text).ToArray(); } }
    /// <summary>
    /// Inactive chat texts count too, because GetComponentsInChildren is asked to include them.
    /// </summary>
    protected static bool Shows(ChatManager chat, string text) { return chat.messageHolder.GetComponentsInChildren<Text>(true).Any(t => t.text.Contains(text)); }
}

public class LobbyTests : NetTest {
    [Fact]
    public void HostingStartsAServerWhoseLobbyHasTheHostsRowAndPublishesTheSession() {
        ToMenu();
        // The port abc is not a number, so the session is published on 15937.
        HostFromMenu("pw", "Den", "abc");
        Assert.True(BoltNetwork.isServer);
        Assert.Equal("Lobby", Scene);
        Assert.Equal(new[] { "Hal" }, Rows);
        Assert.Equal("Host", PlayerManager.my.lobbyPlayer.latencyField.text);
        UdpSession session = BoltMatchmaking.CurrentSession;
        Assert.Equal(("Den", (ushort)15937), (session.HostName, session.WanEndPoint.Port));
        SessionInfoToken info = Advertised;
        // A fresh lobby advertises mode 0, map 0, not in progress, and with a password.
        Assert.Equal((GameData.gameVersion, 0, 0, false, true), (info.gameVersion, (int)info.gameModeID, (int)info.mapID, info.gameInProgress, info.hasPassword));

        // Quit: every client gets reason 3, the server stops and the menu comes back.
        Peer.Run("connect Ana pw");
        Do("click Lobby.Quit");
        Assert.Equal(3, ((DisconnectToken)Remote("Ana").disconnectToken).disconnectReasonID);
        Assert.False(BoltNetwork.isRunning);
        Assert.Equal("MultiplayerMenu", Scene);

        // An empty session name keeps the last one; no password is advertised as none.
        HostFromMenu("", "");
        Assert.Equal("Den", BoltMatchmaking.CurrentSession.HostName);
        Assert.False(Advertised.hasPassword);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AnAcceptedClientGetsItsPlayerManagerAndRowOnTheSmallerTeamUntilItLeaves() {
        Host("pw");
        // The host is on team 0, so Ana goes to team 1, and Bob, with the teams even, to team 0.
        // Rows list team 0 first, giving Hal, Bob, Ana, and Ana's row takes the second team's
        // color.
        Assert.Equal("Ana accepted", Peer.Run("connect Ana pw"));
        Assert.Equal("Bob accepted", Peer.Run("connect Bob pw"));
        PlayerManager ana = PlayerOf("Ana");
        Assert.Equal("Ana", ((PlayerManagerAttachToken)ana.entity.attachToken).playerName);
        Assert.Contains(ana.entity, Remote("Ana").control.Keys);
        Assert.Equal((1, 0), (ana.playerTeam, PlayerOf("Bob").playerTeam));
        Assert.Equal(new[] { "Hal", "Bob", "Ana" }, Rows);
        Assert.Equal(ana.lobbyPlayer.team2Color, ana.lobbyPlayer.lobbyPlayerImage.color);
        Assert.True(Shows(LobbyChatManager.singleton, "Ana Connected"));
        Assert.False(((ConnectionAcceptedToken)Remote("Ana").acceptToken).gameInProgress);

        // A reported ping of 120 appears in Bob's row within 4 s.
        Peer.Run("ping Bob 120");
        Do("wait 4");
        Assert.Equal("120", PlayerOf("Bob").lobbyPlayer.latencyField.text);

        // After Ana leaves, her row and PlayerManager are gone. Bob, still connected, has both
        // system messages in order.
        Peer.Run("leave Ana 1");
        Do("wait 0.1");
        Assert.Equal(new[] { "Hal", "Bob" }, Rows);
        Assert.Equal(2, Manager.singleton.PlayerManagerList.Count);
        Assert.True(Shows(LobbyChatManager.singleton, "Ana Disconnected"));
        Assert.Equal(new[] { "Bob Connected", "Ana Disconnected" }, Got<SystemMessage>("Bob").Select(m => m.message));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ConnectRequestRefusesAWrongPasswordOrDirectWithSixAndAWrongVersionWithSeven() {
        Host("pw");
        // Reason 6 covers a wrong password and the password Direct, and reason 7 covers an old
        // game version. Refused peers leave no connection and no row.
        Assert.Equal("Bob refused: DisconnectToken disconnectReasonID=6", Peer.Run("connect Bob nope"));
        Assert.Equal("Cid refused: DisconnectToken disconnectReasonID=7", Peer.Run("connect Cid nope v0.000.36"));
        Assert.Equal("Dan refused: DisconnectToken disconnectReasonID=6", Peer.Run("connect Dan Direct"));
        Assert.Empty(BoltNetwork.connections);
        Assert.Equal(new[] { "Hal" }, Rows);
    }

    [Fact]
    public void TheHostsModeGoesToTheLobbyStateTheMapListAndTheSession() {
        Host();
        Peer.Run("connect Ana");
        Lobby lobby = Lobby.singleton;
        // Ana is scoped to the lobby manager's entity, whose state carries the selected mode and
        // map.
        Assert.Contains(lobby.lobbyManager.entity, Remote("Ana").scope);

        // Free For All is mode 1, with Inner City as its only map. The choice reaches the lobby
        // state, the Manager and the advertised session. Without teams, the change-team button
        // hides and the rows turn white.
        Do("choose Lobby.gameModeDropdown Free For All");
        Assert.Equal(new[] { "Inner City" }, lobby.mapsDropdown.options.Select(o => o.text));
        Assert.Equal((1, 0), (lobby.lobbyManager.state.gameModeIdSelected, lobby.lobbyManager.state.mapIdSelected));
        Assert.Equal(1, Manager.singleton.gameModeID);
        Assert.Equal(1, Advertised.gameModeID);
        Assert.False(lobby.changeTeamButton.activeSelf);
        Assert.Equal(Color.white, PlayerOf("Ana").lobbyPlayer.lobbyPlayerImage.color);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void WhenAllAreReadyTheServerCountsDownAndLoadsTheMapButAnUnreadyCancels() {
        Host();
        Peer.Run("connect Ana");
        // Ready shows as a bold italic name, and the button flips to UNREADY.
        Do("click Lobby.Ready");
        Assert.Equal(FontStyle.BoldAndItalic, PlayerManager.my.lobbyPlayer.playerNameField.fontStyle);
        Assert.Equal("UNREADY", Lobby.singleton.readyButtonText.text);
        // With everyone ready, a 5 s countdown starts and is posted to the lobby chat and to the
        // client. By 1.5 s it has reached 4.
        Peer.Run("ready Ana");
        Do("wait 1.5");
        LobbyChatManager chat = LobbyChatManager.singleton;
        Assert.True(Shows(chat, "Starting Game in 5") && Shows(chat, "Starting Game in 4"));
        Assert.Contains(Got<SystemMessage>("Ana"), m => m.message == "Starting Game in 4");

        // Unreadying cancels it, so 5 s later the lobby is still up.
        Peer.Run("unready Ana");
        Do("wait 0.1");
        Assert.True(Shows(chat, "Countdown Canceled"));
        Assert.Equal(FontStyle.Normal, PlayerOf("Ana").lobbyPlayer.playerNameField.fontStyle);
        Do("wait 5");
        Assert.Equal("Lobby", Scene);

        // A full countdown loads City Outskirts in Elimination, mode 0, on both host and client,
        // and marks the session as in progress.
        Peer.Run("ready Ana");
        Do("wait 5.1");
        Assert.Equal("City Outskirts", Scene);
        Assert.IsType<EliminationMode>(GameModeBase.singleton);
        Assert.Equal("City Outskirts", Remote("Ana").scene);
        Assert.Equal(0, ((MapLoadToken)Remote("Ana").sceneToken).gameModeID);
        Assert.True(Advertised.gameInProgress);
    }

    [Fact]
    public void ChangeTeamMovesThePlayerAndItsRowAndAKickedPlayerGetsReasonTwo() {
        Host();
        Peer.Run("connect Ana");
        Peer.Run("connect Bob");
        // The host moves to team 1, so the rows read Bob (team 0), then Hal and Ana (team 1).
        Do("click Lobby.ChangeTeam");
        Assert.Equal(1, PlayerManager.my.playerTeam);
        Assert.Equal(new[] { "Bob", "Hal", "Ana" }, Rows);

        // Changing team resets a ready player to unready.
        Peer.Run("ready Ana");
        Peer.Run("team Ana blue");
        PlayerManager ana = PlayerOf("Ana");
        Assert.Equal((0, (int)PlayerManager.status.unready), (ana.playerTeam, ana.state.playerStatus));
        Assert.Equal(new[] { "Ana", "Bob", "Hal" }, Rows);
        Assert.Equal(ana.lobbyPlayer.team1Color, ana.lobbyPlayer.lobbyPlayerImage.color);

        // A kicked player gets reason 2, and its row is gone after 0.1 s.
        Do("click LobbyPlayer[Bob].KickPlayer");
        Assert.Equal(2, ((DisconnectToken)Remote("Bob").disconnectToken).disconnectReasonID);
        Do("wait 0.1");
        Assert.Equal(new[] { "Ana", "Hal" }, Rows);
        Assert.True(Shows(LobbyChatManager.singleton, "Bob Has Been Kicked"));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ALateJoinerIsScopedAfterLoadingAndPicksATeamThatMakesItsPlayerManager() {
        Host();
        Peer.Run("connect Ana");
        Do("click Lobby.Ready");
        Peer.Run("ready Ana");
        // 5.2 s covers the countdown, so the match has started before Eve connects.
        Do("wait 5.2");
        Assert.Equal("City Outskirts", Scene);

        Assert.Equal("Eve accepted", Peer.Run("connect Eve"));
        // A joiner in a running game is told so and given mode 0, but has no PlayerManager yet.
        var accepted = (ConnectionAcceptedToken)Remote("Eve").acceptToken;
        Assert.Equal((true, 0), (accepted.gameInProgress, (int)accepted.gameModeID));
        Assert.Null(PlayerOf("Eve"));
        // Once Eve reports loaded, every entity is in her scope within 2.1 s.
        Peer.Run("loaded Eve");
        Do("wait 2.1");
        Assert.All(BoltNetwork.entities, e => Assert.Contains(e, Remote("Eve").scope));

        // Red is team 1. Picking it creates Eve's PlayerManager, gives her control of it and posts
        // her join to the game chat.
        Peer.Run("team Eve red");
        PlayerManager eve = PlayerOf("Eve");
        Assert.Equal(("Eve", 1), (eve.playerName, eve.playerTeam));
        Assert.Contains(eve.entity, Remote("Eve").control.Keys);
        Assert.True(Shows(GameChatManager.singleton, "Eve Joined Team Red"));

        // One that loads and drops before picking a team has nothing to remove, voice peer included.
        Peer.Run("connect Fay");
        Peer.Run("loaded Fay");
        Peer.Run("leave Fay");
        Assert.Empty(Engine.exceptions);
    }
}
