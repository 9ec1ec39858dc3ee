/*
 * Drives the session browser as the client Joe, with the loopback peer advertising sessions or
 * answering connect attempts. The tests read the list rows, the connect token sent to the server
 * and the error message canvases. They cover row contents and sorting, the password prompt that
 * holds back a join, a manual connect by address, and how refused, failed and dropped connections
 * are reported.
 */
using System.Linq;
using Bolt.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The session browser, as a client whose remote host the loopback plays.
public class JoinTests : NetTest {
    /// <summary>
    /// Sessions are advertised before the browser opens, and the 0.1 s wait lets the list fill.
    /// </summary>
    void ToBrowser(params string[] sessions) {
        ToMenu("Joe");
        foreach (string s in sessions) Peer.Run("session " + s);
        Do("click MultiplayerMenu.JoinGame");
        Do("wait 0.1");
    }

    /// <summary>
    /// Names are read in the list's child order, so a sort shows up here.
    /// </summary>
    static string[] Listed { get { return Find<JoinServerMenu>().sessionsListAttach.Cast<Transform>().Select(t => t.GetComponent<SessionListItem>().sessionName.text).ToArray(); } }
    static string[] Messages { get { return Commands.Live().OfType<ErrorMessageCanvas>().Select(c => c.messageDisplay.text).ToArray(); } }
    /// <summary>
    /// This is the token Joe sent with his connect attempt, as the remote host received it.
    /// </summary>
    static ConnectToken Sent { get { return (ConnectToken)Loopback.Remote(BoltNetwork.server).connectToken; } }

    [Fact]
    public void TheBrowserListsTheHostsSessionsAndAPasswordSessionAsksForThePasswordFirst() {
        ToBrowser("Zed mode=1 map=0 players=2 password=true", "Amy progress=true");
        Assert.True(BoltNetwork.isClient);
        SessionListItem zed = Find<SessionListItem>("SessionListItem[Zed]"), amy = Find<SessionListItem>("SessionListItem[Amy]");
        // players=2 is shown as 3/8, and mode 1 with map 0 gives Free For All on Inner City. Amy,
        // with no mode or map given, lists City Outskirts.
        Assert.Equal(("Free For All", "Inner City", "3/8"), (zed.gameMode.text, zed.mapName.text, zed.connectedPlayer.text));
        Assert.Equal("City Outskirts", amy.mapName.text);
        Assert.Equal((true, false), (zed.passwordProtectedIcon.gameObject.activeSelf, zed.gameInProgressIcon.gameObject.activeSelf));
        Assert.Equal((false, true), (amy.passwordProtectedIcon.gameObject.activeSelf, amy.gameInProgressIcon.gameObject.activeSelf));
        Do("click JoinServerMenu.SetSortTypeName");
        Assert.Equal(new[] { "Amy", "Zed" }, Listed);

        Do("click SessionListItem[Zed].OnPointerDown");
        Assert.Equal(Color.yellow, zed.GetComponent<Image>().color);
        // A password session opens a password-type input instead of connecting. Only confirming it
        // sets the server to the session's WAN endpoint.
        Do("click JoinServerMenu.EnterSession");
        Assert.Null(BoltNetwork.server);
        Assert.Equal(InputField.ContentType.Password, Find<InputMessageCanvas>().input.contentType);
        Do("type InputMessageCanvas.input pw");
        Do("click InputMessageCanvas.ConfirmationButton");
        Assert.Equal(zed.session.WanEndPoint, BoltNetwork.server.RemoteEndPoint);
        Assert.Equal(("Joe", "pw", GameData.gameVersion), (Sent.playerName, Sent.password, Sent.gameVersion));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AManualConnectUsesTheTypedAddressAndNoPasswordAndTheHostLeavingIsShown() {
        ToBrowser();
        // Queues the remote host's answer for the next connect: an accept whose first value comes
        // back as game mode 1.
        Peer.Run("answer accept 1 0");
        Do("type JoinServerMenu.ipInputField 10.0.0.5");
        // A port that is not a number falls back to 15937.
        Do("type JoinServerMenu.portInputField x");
        Do("click JoinServerMenu.ConnectGame");
        Assert.Equal("10.0.0.5:15937", BoltNetwork.server.RemoteEndPoint.ToString());
        Assert.Equal("", Sent.password);
        // Accepted into a game in progress: its mode is copied.
        Assert.Equal(1, Manager.singleton.gameModeID);

        // Reason 3 is the host leaving, so the client shows Host Left and goes back to the
        // multiplayer menu.
        Peer.Run("drop 3");
        Do("wait 0.1");
        Assert.Equal(new[] { "Host Left" }, Messages);
        Assert.Equal("MultiplayerMenu", Scene);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ARefusedOrFailedConnectShowsItsMessageOnceAndLeavesTheBrowserOpen() {
        ToBrowser("Zed");
        Do("click SessionListItem[Zed].OnPointerDown");
        // Makes three attempts at the same session, each answered differently. Each attempt gives
        // exactly one message, in order, and the browser is still open after 11 s.
        foreach (string answer in new[] { "refuse 6", "refuse 7", "fail" }) {
            Peer.Run("answer " + answer);
            Do("click JoinServerMenu.EnterSession");
        }
        Do("wait 11");
        Assert.Equal("GameBrowserScene", Scene);
        Assert.Equal(new[] { "Wrong Password", "Version Mismatch!", "Connection Failed" }, Messages);
        Assert.Empty(Engine.exceptions);
    }
}
