/*
 * Plays free-for-all matches, hosted as mode 1 with remote players. The clock and the winning
 * score grow with the player count, and the tests also cover scoring, respawns, a character change
 * during the match, the multikill message and both ways a match can end. Each test hosts, marks
 * the peers as loaded, has everyone pick, then drives kills and waits. It reads the mode's HUD
 * texts, where index 0 is the clock and indexes 1 to 3 are the leader line and the score texts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class FreeForAllTests : MatchTest {
    static FFAHUDCanvas Canvas { get { return ((FreeForAllMode)Mode).FFACanvas; } }

    [Fact]
    public void KillsScoreThreeDeathsCostOneVictimsRespawnAndTheWinningScoreEndsTheMatch() {
        HostMatch(1, "Bob");
        Loaded("Bob");
        PickAll("Bob");
        // Two players: 120 + 2 x 50 s on the clock, 15 + 2 x 5 points to win.
        Assert.Equal("3:40", Texts(Canvas)[0]);
        Assert.Contains("LEADING: NONE", Texts(Canvas));
        // Each pass has the host kill Bob (victim first, killer second), so after pass k the host
        // has 3k and Bob has -k. Eight passes give 24 and -8, which is still under the 25 needed
        // to win.
        for (int kill = 1; kill <= 8; kill++) {
            CharacterBase bob = CharOf("Bob");
            Kill(bob, CharOf(null));
            Assert.Equal((3 * kill, -kill), (PlayerManager.my.state.score, PlayerOf("Bob").state.score));
            // Bob is still dead 4 s after the kill and is up again by 8 s. He comes back at full
            // health, still controlled by his own connection, at a default spawn point's x.
            Do("wait 4");
            Assert.True(bob.isDead);
            Do("wait 4");
            Assert.False(bob.isDead);
            Assert.Equal(bob.maxHealth, bob.healthRemaining);
            Assert.Same(Peer.Connection("Bob"), bob.entity.controller);
            Assert.Contains(MapInfo.singleton.defaultSpawnPoints, p => Mathf.Abs(p.x - bob.transform.position.x) < 0.01f);
        }
        Assert.Equal(new[] { "LEADING: Hal", "24", "-8" }, Texts(Canvas).Skip(1).Take(3));
        Assert.False(Mode.gameEnded);

        // M opens the selection during the match; the new pick replaces the character at its next respawn.
        Key("M");
        Do("click LoadoutSelectionHUD.SelectCharacter 1");
        Do("click LoadoutSelectionHUD.Select");
        Assert.Equal(0, CharOf(null).characterID);
        // Bob kills the host, so the host goes from 24 to 23 and Bob from -8 to -5. The respawn
        // brings the host back as the newly picked character 1.
        Kill(CharOf(null), CharOf("Bob"));
        Do("wait 8");
        Assert.Equal(1, CharOf(null).characterID);

        // The host reaches 23 + 3 = 26, which passes 25 and ends the match. The winning host hears
        // VictoryLoop, and 12 s later the scene is back to the lobby.
        Kill(CharOf("Bob"), CharOf(null));
        Do("wait 1");
        Assert.True(Mode.gameEnded);
        Assert.Contains("Hal Won! ", Texts(Canvas));
        Assert.Equal("VictoryLoop", EndMusic(Canvas));
        Do("wait 12");
        Assert.Equal("Lobby", Scene);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TwoKillsWithinFiveSecondsShowTheHostTheDoubleKillMessage() {
        HostMatch(1, "Bob", "Cal");
        Loaded("Bob", "Cal");
        PickAll("Bob", "Cal");
        // The host makes two kills back to back, well inside the five-second window.
        Kill(CharOf("Bob"), CharOf(null));
        Kill(CharOf("Cal"), CharOf(null));
        GameMessageHUD message = GameHUD.singleton.gameMultikillMessage;
        Assert.Equal((true, "Double Kill!"), (message.gameObject.activeSelf, message.messageText.text));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ClockEndsTheMatchWithTheTopScorer() {
        HostMatch(1, "Bob", "Cal");
        Loaded("Bob", "Cal");
        PickAll("Bob", "Cal");
        // With three players the clock starts at 120 + 3 x 50 = 270 s, shown as 4:30.
        Assert.Equal("4:30", Texts(Canvas)[0]);
        Kill(CharOf("Cal"), CharOf("Bob"));
        Do("wait 1");
        Assert.Equal(new[] { "LEADING: Bob", "3", "0" }, Texts(Canvas).Skip(1).Take(3));
        // After 1 + 265 = 266 s, under 270, the match is still on. Until then runs frames to the
        // clock's end, where Bob's 3 beats the host, so the host hears DefeatLoop.
        Do("wait 265");
        Assert.False(Mode.gameEnded);
        Until(() => Mode.gameEnded);
        Do("wait 1");
        Assert.Contains("Bob Won! ", Texts(Canvas));
        Assert.Equal("DefeatLoop", EndMusic(Canvas));
        Assert.Empty(Engine.exceptions);
    }
}
