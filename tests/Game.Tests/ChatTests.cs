/*
 * These tests drive the host's lobby and in-game chats with typed input and keys. They then check
 * the lines on the host's chat panel and the messages each loopback peer received. Send types the
 * text into the named chat manager's chatInput and presses Return. Peer.Run connects remote
 * players and has them send chat or team chat. Each test hosts before connecting peers, so that
 * messages have someone to reach.
 */
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

// The lobby and game chats: the host types, remote players' lines come through the loopback.
public class ChatTests : NetTest {
    static void Send(string chat, string text) {
        Do("type " + chat + ".chatInput " + text);
        Key("Return");
    }

    [Fact]
    public void ReturnOpensAndSendsToAllAndTabSwitchesToTheTeam() {
        Host();
        Peer.Run("connect Ana");
        Peer.Run("connect Bob");
        LobbyChatManager chat = LobbyChatManager.singleton;
        // The first Return only opens the lobby chat. The Return inside Send submits the text, and
        // the chat stays open afterwards.
        Key("Return");
        Assert.True(chat.isChatActive());
        Send("LobbyChatManager", "hello");
        Assert.True(Shows(chat, "Hal: </color><color=#FFFFFFFF>hello"));
        Assert.Equal("hello", Got<ChatMessage>("Ana").Single().Message);
        Assert.True(chat.isChatActive());

        // Tab switches to team messages. The assertions expect Bob on the host's team and Ana off
        // it.
        Key("Tab");
        Assert.Equal("[Team] ", chat.messageTypeText.text);
        Send("LobbyChatManager", "us");
        Assert.True(Shows(chat, "[Team] Hal: "));
        Assert.Equal("us", Got<ChatTeamMessage>("Bob").Single().Message);
        Assert.Empty(Got<ChatTeamMessage>("Ana"));

        // Here a further Return closes the lobby chat instead of sending.
        Key("Return");
        Assert.False(chat.isChatActive());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheServerRelaysAClientsTeamMessageToItsTeammatesOnly() {
        Host();
        foreach (string name in new[] { "Ana", "Bob", "Cal" }) Peer.Run("connect " + name);
        // Ana's team line reaches Cal but neither Bob nor the host's panel, so the test expects
        // Ana and Cal on a team apart from the host.
        Peer.Run("teamchat Ana red only");
        Assert.Equal("red only", Got<ChatTeamMessage>("Cal").Single().Message);
        Assert.Empty(Got<ChatTeamMessage>("Bob"));
        Assert.False(Shows(LobbyChatManager.singleton, "red only"));

        Peer.Run("teamchat Bob blue only");
        Assert.True(Shows(LobbyChatManager.singleton, "[Team] Bob: "));
        Assert.DoesNotContain(Got<ChatTeamMessage>("Cal"), m => m.Message == "blue only");

        Peer.Run("chat Ana for all");
        Assert.True(Shows(LobbyChatManager.singleton, "Ana: "));
        Assert.Equal("for all", Got<ChatMessage>("Bob").Single().Message);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void InGameReturnOpensTheChatAndSendsAndSystemMessagesShowThere() {
        Host();
        Peer.Run("connect Ana");
        // Both players ready up, and the 5.2 s wait lets the game scene start.
        Do("click Lobby.Ready");
        Peer.Run("ready Ana");
        Do("wait 5.2");
        GameChatManager chat = GameChatManager.singleton;
        Peer.Run("connect Eve");
        Assert.True(Shows(chat, "Eve Connected"));

        Key("Return");
        Assert.True(chat.isChatActive() && chat.chatInput.gameObject.activeSelf);
        Send("GameChatManager", "gg");
        // Unlike the lobby chat, sending closes the game chat.
        Assert.False(chat.isChatActive());
        Assert.Equal("gg", Got<ChatMessage>("Ana").Single().Message);
        Assert.True(Shows(chat, "gg"));
        // Passing true also searches inactive children, so the line is found even while the
        // history is hidden.
        Assert.Contains(chat.historyMessageHolder.GetComponentsInChildren<UnityEngine.UI.Text>(true), t => t.text.Contains("gg"));
    }
}
