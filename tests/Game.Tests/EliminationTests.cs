using System.Linq;
using Bolt;
using Bolt.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EliminationTests : MatchTest {
    [Fact]
    public void RoundClockRunsIntoSuddenDeathWhoseWallsHurtWhoeverIsOutsideAndSidesSwap() {
        HostMatch(0, "Bob", "Cal", "Dan");
        Loaded("Bob", "Cal", "Dan");
        PickAll("Bob", "Cal", "Dan");
        EliminationHUDCanvas canvas = ((EliminationMode)Mode).eliminationCanvas;
        SuddenDeathMapClosure closure = ((EliminationMode)Mode).suddenDeathMapClosure;
        Assert.Equal("1:00", Texts(canvas)[0]);
        Assert.True(CharOf(null).transform.position.x < 0 && CharOf("Bob").transform.position.x > 0);
        Do("wait 10.5");
        Assert.Equal("0:50", Texts(canvas)[0]);
        // A kill takes 5 s off the clock.
        Kill(CharOf("Dan"), CharOf(null));
        Do("wait 0.1");
        Assert.Equal("0:45", Texts(canvas)[0]);
        Assert.False(closure.enabled || closure.leftWall.gameObject.activeSelf);

        Do("wait 44");
        Assert.False(closure.enabled);
        Until(() => closure.enabled);
        Assert.Equal("0:00", Texts(canvas)[0]);
        Assert.Equal(Color.red, canvas.GetComponentsInChildren<UnityEngine.UI.Text>()[0].color);
        Assert.Contains("SUDDEN DEATH", Texts(canvas));
        Assert.Equal((int)GameModeBase.gameMessageIDs.EndGameMessages, Got<GameModeMessage>("Bob").Last().messageID);
        Assert.True(closure.enabled && closure.leftWall.gameObject.activeSelf);
        Assert.NotNull(canvas.GetComponent<AudioSource>().clip);
        // Halfway through the first phase the left wall has come a quarter of the way in; those past it lose health.
        int health = CharOf(null).healthRemaining;
        Do("wait 12.5");
        Assert.InRange(closure.leftWall.position.x, -15.2f, -14.8f);
        Assert.True(CharOf(null).healthRemaining < health);

        // Bob, the last of red, falls: blue takes the round, sudden death ends and the sides swap.
        Kill(CharOf("Bob"), CharOf(null));
        Do("wait 8");
        Assert.Equal(new[] { 1, 0 }, Mode.teamRoundsWon);
        Assert.True(Mode.invertTeamSides);
        Assert.False(closure.enabled || closure.leftWall.gameObject.activeSelf);
        Assert.Equal(Color.white, canvas.GetComponentsInChildren<UnityEngine.UI.Text>(true)[0].color);
        PickAll("Bob", "Cal", "Dan");
        Assert.True(CharOf(null).transform.position.x > 0 && CharOf("Bob").transform.position.x < 0);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ChangeCharacterMenuReopensOnlyWhileCharactersAreChosen() {
        HostMatch(0, "Bob");
        Loaded("Bob");
        Do("click LoadoutSelectionHUD.Select");
        Assert.True(LoadoutSelectionHUD.singleton == null && CharOf(null) != null);
        // M, while the others still choose: the host's pick is cleared and its menu opens with the same end time.
        Key("M");
        Assert.True(LoadoutSelectionHUD.singleton != null && PlayerManager.my.characterSelectionToken == null);
        Do("wait 0.1");
        Assert.InRange(Mode.sessionCharacterSelectionEndTime - BoltNetwork.serverTime - float.Parse(LoadoutSelectionHUD.singleton.timerText.text), -0.5f, 0.5f);
        Do("click LoadoutSelectionHUD.Select");
        // A remote player asks: its pick is cleared and only it is told to open the menu.
        Pick("Bob", 1);
        Loopback.Raise(Peer.Connection("Bob"), OpenChangeCharacterMenuEvent.Create(GlobalTargets.OnlyServer));
        Assert.Null(PlayerOf("Bob").characterSelectionToken);
        Assert.Single(Got<OpenChangeCharacterMenuEvent>("Bob"));
        Assert.True(LoadoutSelectionHUD.singleton == null);
        Pick("Bob", 1);
        Until(() => Mode.roundPlaying);
        // Once the round plays, neither M nor a remote request opens anything.
        Key("M");
        Loopback.Raise(Peer.Connection("Bob"), OpenChangeCharacterMenuEvent.Create(GlobalTargets.OnlyServer));
        Assert.True(LoadoutSelectionHUD.singleton == null);
        Assert.Single(Got<OpenChangeCharacterMenuEvent>("Bob"));
        Assert.Equal(1, CharOf("Bob").characterID);
        Assert.Empty(Engine.exceptions);
    }
}
