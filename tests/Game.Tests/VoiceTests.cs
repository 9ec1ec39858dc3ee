/*
 * Checks push-to-talk voice: HostLobby hosts a game from the menu, Hold and Let press or release a
 * key and run 0.1 s so it takes effect, and AssertTalking compares the talking channel with the
 * voice network's broadcasts and the lobby icon. Channel -1 means silent, 0 talks to everyone (G)
 * and 1 talks to the team (T). The last test instead connects a remote player through Loopback and
 * raises his talking event on the host.
 */
using Bolt;
using Bolt.StandIn;
using Dissonance.Integrations.BoltDissonance;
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

    void AssertTalking(int channel, bool icon) {
        var me = PlayerManager.my;
        var net = BoltCommsNetwork.singleton;
        Assert.Equal(channel, me.talkingChannel);
        // Channel 0 enables only the global broadcast, channel 1 only the team broadcasts, and -1
        // neither.
        Assert.Equal(channel == 0, net.globalBroadcast.enabled);
        Assert.All(net.teamBroadcasts, t => Assert.Equal(channel == 1, t.enabled));
        // The lobby row counts as talking when its sprite is talkingIcons[1].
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
        // Holding G and T together cancels talking; letting go of G leaves T, which talks to the
        // team.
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
        // Eight seconds after Ready the match is running and the HUD exists.
        Engine.Run(8);
        Transform list = GameHUD.singleton.voipChatListHolder;
        // Errors raised while loading are dropped, so the final check covers only talking.
        Engine.exceptions.Clear();
        Hold(KeyCode.T);
        Assert.Equal(1, list.childCount);
        Assert.Equal(PlayerManager.my.playerName, list.GetComponentInChildren<UnityEngine.UI.Text>().text);
        // Team talk gets a green row, global talk a black one, and releasing the key removes the
        // row.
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
        // Free For All has no teams, so T leaves the player silent.
        Commands.Run("choose Lobby.gameModeDropdown Free For All");
        Hold(KeyCode.T);
        AssertTalking(-1, false);
        Let(KeyCode.T);
        // Return opens the chat, and while it is open G does nothing.
        Commands.Run("key Return");
        Assert.True(LobbyChatManager.singleton.isChatActive());
        Hold(KeyCode.G);
        AssertTalking(-1, false);
    }

    [Fact]
    public void ARemotePlayersTalkShowsOnItsRowOnlyWhenItReachesTheHost() {
        HostLobby();
        var c = Loopback.Connect(new ConnectToken { playerName = "Bob", gameVersion = GameData.gameVersion, password = "" }).connection;
        var bob = Manager.singleton.FindPlayerManagerByConnection(c);
        // Bob joins team 1.
        Assert.Equal(1, bob.playerTeam);
        var talk = IsTalkingEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        talk.isTalking = 0;
        Loopback.Raise(c, talk);
        Assert.Equal(0, bob.talkingChannel);
        // His global talk shows talkingIcons[1] on his row, while his team talk leaves
        // talkingIcons[0], the sprite AssertTalking counts as not talking.
        Assert.Same(bob.lobbyPlayer.talkingIcons[1], bob.lobbyPlayer.talkingIcon.sprite);
        talk.isTalking = 1;
        Loopback.Raise(c, talk);
        Assert.Equal(1, bob.talkingChannel);
        Assert.Same(bob.lobbyPlayer.talkingIcons[0], bob.lobbyPlayer.talkingIcon.sprite);
    }
}
