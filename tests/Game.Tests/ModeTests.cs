using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A match of the objective maps from the lobby: the host (blue) and the remote players (joining in
// turn red, blue, red...), everyone a Swordsman, played until control is given.
public abstract class MapTest : MatchTest {
    protected void Play(int mode, params string[] peers) { Play(mode, 0, peers); }

    // The host plays the given character.
    protected void Play(int mode, int hostCharacter, params string[] peers) {
        HostMatch(mode, peers);
        Loaded(peers);
        Do("click LoadoutSelectionHUD.SelectCharacter " + hostCharacter);
        Do("click LoadoutSelectionHUD.Select");
        foreach (string p in peers) Pick(p, 0);
        Do("wait 6");
    }

    // The kill and game-end slow motion is static game state that outlives the engine's reset.
    public override void Dispose() {
        TimeManager.RemoveSlowMotionController();
        base.Dispose();
    }

    protected static void Place(CharacterBase c, float x, float y) { c.transform.position = new Vector2(x, y); }
}

public class ModeTests : MapTest {
    [Fact]
    public void ThePresetModesPlayWithTheirOwnFlags() {
        // mode: map, type, teams, rounds, respawn, respawn time, choosing time
        var modes = new[] {
            (2, "City Outskirts", typeof(TeamDeathMatchMode), true, false, true, 3f, 30f),
            (3, "City Outskirts", typeof(TeamCompetitiveMode), true, true, false, 3f, 30f),
            (4, "Inner City", typeof(FFADeathMatchMode), false, false, true, 3f, 30f),
            (5, "Inner City", typeof(FFACompetitiveMode), false, true, false, 3f, 45f) };
        foreach (var (id, map, type, teams, rounds, respawn, respawnTime, choosing) in modes) {
            Play(id, "Ana");
            Assert.Equal((map, type), (Scene, Mode.GetType()));
            Assert.Equal((teams, rounds, respawn, respawnTime, choosing), (Mode.hasTeams, Mode.hasRounds, Mode.hasRespawn, Mode.respawnTime, Mode.chooseCharacterTime));
            Assert.True(Mode.roundPlaying);
            Kill(CharOf("Ana"), CharOf(null));
            Do("wait 1");
            Assert.True(CharOf("Ana").state.Dead);
            // A respawn mode brings the victim back; a round mode ends the round and starts the next
            // (the kill's slow motion stretches the waits).
            Do("wait " + (respawn ? 5 : 3.5f));
            Assert.Equal(rounds, !Mode.roundPlaying);
            Assert.False(CharOf("Ana").state.Dead);
            Assert.Equal(teams && rounds ? 1 : 0, Mode.teamRoundsWon[0]);
            Assert.Equal(100 + (rounds && !teams ? 1 : 0), PlayerManager.my.state.score);
            Do("wait 4");
            Assert.True(Mode.roundPlaying);
            Assert.Empty(Engine.exceptions);
        }
    }

    [Fact]
    public void InDominionThePointAndThePayloadScoreForTheTeamHoldingThem() {
        Play(6, "Ana");
        Dominion mode = (Dominion)Mode;
        CharacterBase me = CharOf(null);
        CapturePoint point = mode.CapturePoint;
        Payload payload = mode.thePayload;
        Place(me, 0, 5.3f);
        Do("wait 3.1");
        Assert.Equal(1, point.currentOwner);
        Assert.Equal(Color.blue, point.cpRenderer.color);
        Assert.Equal(new[] { "1", "0" }, new[] { point.playersOnPointText.text, mode.bluePointsText.text });
        Do("wait 3.1");
        Assert.Equal(new[] { "15", "0" }, new[] { mode.bluePointsText.text, mode.redPointsText.text });

        // Blue beside the cart pulls it to its own end, pushed along in front of it.
        Place(me, -1.3f, 0);
        Do("wait 1");
        Assert.Equal(1, payload.currentOwner);
        Assert.Equal(Color.blue, payload.payloadRenderer.color);
        Assert.Equal(-0.6f, payload.transform.position.x, 1);
        Assert.Equal(payload.transform.position.x, payload.payloadIndicator.value);
        Do("wait 19");
        Assert.Equal(payload.T1EndPoint.position.x, payload.transform.position.x);
        Assert.True(me.characterCollider.bounds.max.x <= payload.colliderBox.bounds.min.x + 0.01f);
        Assert.True(mode.gameEnded);
        Assert.True(mode.gameOverScreen.activeSelf);
        Assert.Equal(0, Got<GameVictoryEvent>("Ana").Single().victoryTeam);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ACapturePointFillsByHeadcountAfterDrainingTheOtherTeamStopsWhenContestedAndDecaysWhenEmpty() {
        Play(6, "Ana", "Bo");
        CapturePoint point = ((Dominion)Mode).CapturePoint;
        CharacterBase me = CharOf(null), ana = CharOf("Ana"), bo = CharOf("Bo");
        Place(ana, 0, 5.3f);
        Do("wait 1");
        Assert.Equal(1f, point.redCaptureTimer, 1);
        Assert.Equal(2, point.captureCheck);
        Place(ana, 20, 0);
        Do("wait 0.5");
        Assert.Equal(0.5f, point.redCaptureTimer, 1);
        // Two blues drain red twice as fast, then fill their own at the same rate.
        Place(me, -1, 5.3f);
        Place(bo, 1, 5.3f);
        Do("wait 0.5");
        Assert.Equal(2, point.playersOnPoint);
        Assert.True(point.redCaptureTimer < 0);
        Assert.Equal(0.5f, point.blueCaptureTimer, 1);
        Do("wait 0.5");
        Assert.Equal(1.5f, point.blueCaptureTimer, 1);
        Place(ana, 0, 5.3f);
        Do("wait 1");
        Assert.Equal((3, 0), (point.captureCheck, point.currentOwner));
        Assert.Equal(1.5f, point.blueCaptureTimer, 1);
        Place(ana, 20, 0);
        Do("wait 0.8");
        Assert.Equal(1, point.currentOwner);
        Assert.Equal(Color.blue, point.cpRenderer.color);
    }

    [Fact]
    public void InDominionTheFirstTeamToThreeHundredPointsWins() {
        Play(6, "Ana");
        Dominion mode = (Dominion)Mode;
        Place(CharOf("Ana"), 0, 5.3f);
        Do("wait 3.1");
        mode.redTotalPoints = 285;
        Assert.False(mode.gameOverScreen.activeSelf);
        Do("wait 3.1");
        Assert.Equal("300", mode.redPointsText.text);
        Assert.True(mode.gameOverScreen.activeSelf);
        Assert.Equal(1, Got<GameVictoryEvent>("Ana").Single().victoryTeam);
        Do("wait 3.1");
        Assert.Single(Got<GameVictoryEvent>("Ana"));
    }

    [Fact]
    public void InCapturePointTheTeamHoldingThePointScoresAndFourHundredWins() {
        Play(8, "Ana");
        Assert.Equal("CapturePointOnly", Scene);
        OnlyCapturePoint mode = (OnlyCapturePoint)Mode;
        CapturePoint1 point = mode.CapturePoint;
        Place(CharOf("Ana"), 0, 0.3f);
        Do("wait 3.1");
        Assert.Equal(2, point.currentOwner);
        Assert.Equal(Color.red, point.cpRenderer.color);
        Do("wait 3.1");
        Assert.Equal("15", mode.redPointsText.text);
        mode.redTotalPoints = 385;
        Assert.False(mode.gameOverScreen.activeSelf);
        Do("wait 3.1");
        Assert.Equal("400", mode.redPointsText.text);
        Assert.True(mode.gameOverScreen.activeSelf);
        Assert.Equal(1, Got<GameVictoryEvent>("Ana").Single().victoryTeam);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void InPayloadBluePushesTheCartToACheckpointWhichMovesTheSpawnsAndCallsTheAirship() {
        Play(7, "Ana");
        Assert.Equal("PayloadOnly", Scene);
        PayloadOnlyMap mode = (PayloadOnlyMap)Mode;
        OnlyPayload payload = mode.thePayload;
        Airship ship = mode.shipScript;
        CharacterBase me = CharOf(null), ana = CharOf("Ana");
        Place(me, -22, 0);
        Do("key D");
        Do("wait 19");
        Do("release D");
        // The first checkpoint: more time, the spawns and their area forward, the door open, the ship on its way.
        Assert.Equal(2, payload.currentNum);
        Assert.True(mode.timer > 240 + 180 - 40);
        Assert.Equal(new Vector2(-13.5f, 0.5f), MapInfo.singleton.TeamsSpawnPoints[0][0]);
        Assert.Equal(new Vector2(-12, 2.5f), MapInfo.singleton.teamSpawnAreas[0].center);
        Assert.False(payload.doorColliders[0].enabled);
        Assert.True(ship.areaActive);
        Assert.True(ship.shipArriving.activeSelf);

        // The ship comes down pushing whoever is under it, parks, then leaves.
        ship.timeUntilNextShip = 0.5f;
        Place(ana, 5, 8);
        Do("wait 8");
        Assert.True(ship.parkedBottom);
        Assert.True(ship.FaderObject.activeSelf && ship.shipLeaving.activeSelf);
        Assert.Equal(ship.shipInScene.position.y, ship.transform.position.y, 1);
        Assert.True(ana.characterCollider.bounds.max.y <= ship.GetComponent<BoxCollider2D>().bounds.min.y + 0.01f);
        ship.timeTilShipLeaves = 0.5f;
        Do("wait 8");
        Assert.False(ship.parkedBottom || ship.FaderObject.activeSelf);
        Assert.Equal(ship.shipOutScene.position, ship.transform.position);
        Assert.Equal(30f, ship.timeTilShipLeaves);
        // A smaller ship placed higher ends its climb a rounding error off the exit height and still leaves.
        ship.transform.parent.localScale = new Vector3(0.8f, 0.8f, 1);
        ship.transform.parent.position += new Vector3(0, 2.4f);
        ship.timeUntilNextShip = 0.5f;
        Do("wait 8");
        ship.timeTilShipLeaves = 0.5f;
        Do("wait 8");
        Assert.False(ship.parkedBottom);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheCartRollsBackWhenBlueLeavesItAndOvertimeLastsWhileBlueHoldsIt() {
        Play(7, "Ana");
        PayloadOnlyMap mode = (PayloadOnlyMap)Mode;
        OnlyPayload payload = mode.thePayload;
        CharacterBase me = CharOf(null), ana = CharOf("Ana");
        // One pusher moves it 0.015 a tick; red beside it stops it.
        Place(me, -22, 0);
        Do("wait 1");
        Assert.Equal(-20 + 0.9f, payload.transform.position.x, 1);
        Place(ana, -17.5f, 0);
        Do("wait 1");
        Assert.Equal(3, payload.currentOwner);
        Assert.Equal(-19.1f, payload.transform.position.x, 1);
        // Left alone it waits 4 s, then rolls back 0.005 a tick.
        Place(me, -30, 0);
        Place(ana, 20, 0);
        Do("wait 3.9");
        Assert.Equal(-19.1f, payload.transform.position.x, 1);
        Do("wait 1.1");
        Assert.Equal(-19.1f - 0.3f, payload.transform.position.x, 1);

        // Time runs out while blue pushes: overtime; its bar drains once blue lets go, then red wins.
        Place(me, payload.transform.position.x - 1.5f, 0);
        mode.timer = 0.5f;
        Do("key D");
        Do("wait 1");
        Assert.True(mode.inOverTime);
        Assert.Equal("OVERTIME", mode.timerUIText.text);
        Assert.True(mode.overtimeUI.gameObject.activeSelf);
        // Each 180 frames of pushing take a second off the overtime bar.
        Do("wait 3");
        Assert.Equal(9f, mode.overTimeStockTimer);
        Do("release D");
        Place(me, -30, 0);
        Do("wait 5");
        Assert.Equal(4f, mode.overTimer, 0);
        Assert.False(mode.gameEnded);
        Do("wait 4.5");
        Assert.True(GameHUD.singleton.gameFinished.activeSelf);
        Assert.Equal(1, Got<GameVictoryEvent>("Ana").Single().victoryTeam);
    }
}
