/*
 * These tests play the client side, with the loopback acting as the remote host. Join walks the
 * session browser into a session and returns the server connection. Commands beginning with
 * "host-" set the host's scene, state values and players, and the tests check how the client's
 * lobby or map reflects them. Sent reads, from the loopback's record, the events the client raised
 * toward the host. The host's scene and join answer must be set before Join runs.
 */
using System.Linq;
using Bolt.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Joining as a client from the start; the loopback plays the remote host's part.
public class ClientTests : NetTest {
    // From the menu: the browser lists the host's session, the player enters it and is accepted.
    static BoltConnection Join(string session) {
        // The session text may carry options, as in "Den progress=true". The click below always
        // picks the list item named Den.
        Peer.Run("session " + session);
        Do("click MultiplayerMenu.JoinGame");
        Do("wait 0.1");
        Do("click SessionListItem[Den].OnPointerDown");
        Do("click JoinServerMenu.EnterSession");
        Do("wait 0.1");
        return BoltNetwork.server;
    }

    /// <summary>
    /// The result keeps the record's order, so Last() is the most recent event of that type.
    /// </summary>
    static T[] Sent<T>(BoltConnection host) { return Loopback.Remote(host).events.OfType<T>().ToArray(); }

    [Fact]
    public void AJoinedClientSeesTheHostsLobbyWithItsOwnRowSendsReadyAndQuitsWithReasonOne() {
        ToMenu("Joe");
        Peer.Run("host-scene Lobby");
        BoltConnection host = Join("Den");
        Assert.True(BoltNetwork.isClient);
        Assert.Equal("Lobby", Scene);
        Lobby lobby = Lobby.singleton;
        // The scene entity is attached after the lobby's Start: the team mode shows the change-team button.
        Assert.False(lobby.lobbyManager.entity.isOwner);
        Assert.True(lobby.changeTeamButton.activeSelf);

        // When the host switches to mode 1, the client's dropdown, maps list and team button
        // follow. The client's controls stay non-interactive.
        Peer.Run("host-state LobbyManager gameModeIdSelected 1");
        Assert.Equal((1, 1), (lobby.gameModeDropdown.value, Manager.singleton.gameModeID));
        Assert.Equal(new[] { "Inner City" }, lobby.mapsDropdown.options.Select(o => o.text));
        Assert.False(lobby.gameModeDropdown.interactable || lobby.mapsDropdown.interactable || lobby.changeTeamButton.activeSelf);

        Peer.Run("host-player Hal");
        // A latency of -1 is shown as "Host" in that player's latency field.
        Peer.Run("host-state Hal latency -1");
        // "mine" makes this row the local player's, so PlayerManager.my resolves to Joe.
        Peer.Run("host-player Joe 0 mine");
        Assert.Equal(new[] { "Hal", "Joe" }, Rows);
        Assert.Equal("Joe", PlayerManager.my.playerName);
        LobbyPlayer mine = PlayerManager.my.lobbyPlayer;
        Assert.Equal(mine.myPlayerColorText, mine.playerNameField.color);
        Assert.Equal("Host", Manager.singleton.PlayerManagerList[0].lobbyPlayer.latencyField.text);
        Assert.False(mine.kickPlayerButton.gameObject.activeSelf);

        // Ready only sends the state. The button reads UNREADY once the host sets playerStatus 1
        // back.
        Do("click Lobby.Ready");
        Assert.Equal((int)PlayerManager.status.ready, Sent<SetPlayerStateEvent>(host).Last().state);
        Peer.Run("host-state Joe playerStatus 1");
        Assert.Equal("UNREADY", lobby.readyButtonText.text);

        // Quitting sends disconnect reason 1 and stops the network. After a short wait, the
        // multiplayer menu loads.
        Do("click Lobby.Quit");
        Assert.Equal(1, ((DisconnectToken)Loopback.Remote(host).disconnectToken).disconnectReasonID);
        Assert.False(BoltNetwork.isRunning);
        Do("wait 0.1");
        Assert.Equal("MultiplayerMenu", Scene);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ALateJoinerLoadsTheMapPicksATeamForTheServerAndReportsLoadedOnceItsPlayerComes() {
        ToMenu("Joe");
        Peer.Run("answer accept 0 0");
        // Because the host is already in a map, joining loads it directly, here with the
        // Elimination mode.
        Peer.Run("host-scene City Outskirts 0");
        BoltConnection host = Join("Den progress=true");
        Assert.Equal("City Outskirts", Scene);
        Assert.IsType<EliminationMode>(GameModeBase.singleton);
        Assert.False(CanvasCreator.singleton.connectingCanvas);

        // Red is sent as teamID 1. The team canvas is gone a tick later.
        Do("click TeamSelectionCanvas.SelectTeamRed");
        Assert.Equal(1, Sent<SelectTeamEvent>(host).Single().teamID);
        Do("wait 0.1");
        Assert.Null(Object.FindObjectOfType<TeamSelectionCanvas>());

        // The loaded state is reported only once the host creates the player marked mine.
        Peer.Run("host-player Joe 1 mine");
        Assert.Equal((int)PlayerManager.status.finishedLoading, Sent<SetPlayerStateEvent>(host).Last().state);
        Assert.Empty(Engine.exceptions);
    }
}
