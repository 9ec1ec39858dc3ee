/*
 * Exercises the elements of map 6 in matches started through Play or HostMatch: power-up spawners,
 * the flame trap and its switch, the kill zone, breakable and teleport pads, the elevator,
 * building overlays, pre-game spawn blockers, seeded background decor, and the slow motion after
 * kills and at game end. Tests move characters onto an element with Place, run time with
 * Do("wait"), and read the element's fields and the characters' state. Elimination, mode 0, is
 * used where rounds and sudden death matter.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The map elements of DominionTest in a match from the lobby: the host (blue, at x -26) and Ana
// (red, at x 26) unless a test says otherwise.
public class MapElementTests : MapTest {
    /// <summary>
    /// Picks the spawner left of x 0, on the host's side.
    /// </summary>
    static PowerUpSpawner LeftSpawner { get { return Object.FindObjectsOfType<PowerUpSpawner>().First(s => s.transform.position.x < 0); } }

    [Fact]
    public void APowerUpAppearsAfterItsRespawnTimeAndTheCharacterTouchingItTakesItsBuff() {
        Play(6, "Ana");
        PowerUpSpawner spawner = LeftSpawner;
        Assert.True(spawner.spawning);
        Assert.Null(spawner.powerUpObject);
        // Nothing shows until the respawn time has run, and 10 s is past it.
        Do("wait 10");
        PowerUpObject pickup = spawner.powerUpObject;
        Assert.True(pickup);
        Assert.Same(pickup.pwSounds[0], pickup.powerupSoundSource.lastOneShot);

        CharacterBase me = CharOf(null);
        // Fall damage takes 50 first, so a heal is not hidden by full health.
        me.DealDamage(50, GenericKillers.Killers.Fall);
        int health = me.state.HealthRemaining, ultimate = me.localUltimatePoints, buff = pickup.buffTypeID;
        // (-10, 3.3) is where the left spawner's power-up sits. Touching it takes the power-up and
        // sets currentPowerUp back to -1.
        Place(me, -10, 3.3f);
        Do("wait 0.2");
        Assert.False(pickup);
        Assert.Equal(-1, spawner.state.currentPowerUp);
        // 11 heals 15, 19 heals 40, 9 gives 50 ultimate points.
        Assert.Equal(health + (buff == 11 ? 15 : buff == 19 ? 40 : 0), me.state.HealthRemaining);
        Assert.Equal(ultimate + (buff == 9 ? 50 : 0), me.localUltimatePoints);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void EachPowerUpGivesItsBuffToATouchableLivingCharacterAndSpawnersRestBetweenRounds() {
        Play(6, "Ana");
        PowerUpSpawner spawner = LeftSpawner;
        CharacterBase me = CharOf(null), ana = CharOf("Ana");
        // 70 damage leaves 30, so index 0 heals to 45, index 1 heals to 85, and index 2 adds 50
        // ultimate points.
        me.DealDamage(70, GenericKillers.Killers.Fall);
        Place(me, -10, 3.3f);
        spawner.SpawnPowerUp(0);
        Do("wait 0.1");
        Assert.Equal(30 + 15, me.state.HealthRemaining);
        spawner.SpawnPowerUp(1);
        Do("wait 0.1");
        Assert.Equal(45 + 40, me.state.HealthRemaining);
        int ultimate = me.localUltimatePoints;
        spawner.SpawnPowerUp(2);
        Do("wait 0.1");
        Assert.Equal(ultimate + 50, me.localUltimatePoints);

        // An untouchable character passes through it; the dead are left out too.
        Place(me, -20, 0);
        // Ana stands on the spot while untouchable, so the power-up stays until the flag clears.
        ana.isUntouchable = true;
        Place(ana, -10, 3.3f);
        spawner.SpawnPowerUp(2);
        Do("wait 0.2");
        Assert.True(spawner.powerUpObject);
        ana.isUntouchable = false;
        Do("wait 0.1");
        Assert.False(spawner.powerUpObject);

        // A new round takes the power-up away and stops the timer until the round starts.
        Place(ana, 20, 0);
        spawner.SpawnPowerUp(0);
        Do("wait 0.1");
        // A new round removes the power-up, stops spawning and hides the timer; 3.5 s later
        // spawning is back.
        Mode.SendGameModeMessage(GameModeBase.gameMessageIDs.newRound);
        Do("wait 0.1");
        Assert.False(spawner.powerUpObject);
        Assert.False(spawner.spawning);
        Assert.False(spawner.remainingTimeUI.enabled);
        Assert.Empty(Engine.exceptions);
        Do("wait 3.5");
        Assert.True(spawner.spawning);

        // An empty entry in the list spawns nothing.
        spawner.powerUpList[0] = null;
        spawner.SpawnPowerUp(0);
        Do("wait 0.1");
        Assert.Empty(Engine.exceptions);
        Assert.Equal(-1, spawner.state.currentPowerUp);
    }

    [Fact]
    public void InEliminationThePowerUpSpawnerRunsInARoundAndStopsWhenSuddenDeathStarts() {
        HostMatch(0, "Bob");
        Loaded("Bob");
        PickAll("Bob");
        PowerUpSpawner spawner = Object.FindObjectOfType<PowerUpSpawner>();
        // Elimination's map holds one spawner, which is also the only one listed in MapInfo.
        Assert.Equal(new[] { spawner }, MapInfo.singleton.powerUpSpawners);
        Assert.True(spawner.spawning);
        Do("wait 10.5");
        Assert.True(spawner.powerUpObject);
        // The round clock runs out: sudden death takes the power-up away and stops the timer.
        Until(() => ((EliminationMode)Mode).suddenDeathMapClosure.enabled);
        Do("wait 0.1");
        Assert.False(spawner.spawning);
        Assert.False(spawner.powerUpObject);
        Assert.False(spawner.remainingTimeUI.enabled);
        // 11 s after sudden death there is still no power-up.
        Do("wait 11");
        Assert.False(spawner.powerUpObject);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ACharacterOnTheSwitchFiresTheFlameTrapWhichBurnsWhoeverIsInsideThenTheSwitchCoolsDown() {
        Play(6, "Ana");
        CharacterBase me = CharOf(null), ana = CharOf("Ana");
        FlameTrap trap = Object.FindObjectOfType<FlameTrap>();
        TrapTriggerBase trigger = Object.FindObjectOfType<TrapTriggerBase>();
        // Ana stands inside the trap at x -6 while the host steps on the switch at x -10.
        Place(ana, -6, 0);
        Place(me, -10, 0);
        Do("wait 0.1");
        Assert.True(trigger.hasBeenUsed);
        Assert.Contains("Used", trigger.myAnim.firedTriggers);
        Assert.True(trigger.remainingTimeUI.enabled);
        // Two seconds of warning, then flames: 15 damage every half second to whoever is inside.
        Assert.Equal(0, trap.trapState);
        Assert.True(trap.warningPrefab.activeSelf);
        // The host leaves before the flames. At 1.9 s Ana is unhurt. At 2.6 s she has taken two
        // ticks, 100 - 2 x 15 = 70, and the host still has 100.
        Place(me, -20, 0);
        Do("wait 1.8");
        Assert.Equal(100, ana.state.HealthRemaining);
        Do("wait 0.8");
        Assert.Equal(1, trap.trapState);
        Assert.False(trap.warningPrefab.activeSelf);
        Assert.True(trap.flames[0].isPlaying);
        Assert.Equal(trap.flameTrapSounds[1], trap.flameTrapAudio.clip);
        Assert.Equal(70, ana.state.HealthRemaining);
        Assert.Equal(100, me.state.HealthRemaining);
        Place(ana, 20, 0);
        // 4.5 s later the flames are out and the state is -1.
        Do("wait 4.5");
        Assert.Equal(-1, trap.trapState);
        Assert.False(trap.flames[0].isPlaying);

        // The switch is ready again 35 s after it was used.
        Assert.True(trigger.hasBeenUsed);
        // 0.1 + 1.8 + 0.8 + 4.5 = 7.2 s have passed since use. 28 more makes 35.2 s, just past the
        // 35 s cooldown.
        Do("wait 28");
        Assert.False(trigger.hasBeenUsed);
        Assert.Contains("Refreshed", trigger.myAnim.firedTriggers);

        // A new round puts out the trap and readies the switch.
        Place(me, -10, 0);
        Do("wait 0.1");
        Place(me, -20, 0);
        Mode.SendGameModeMessage(GameModeBase.gameMessageIDs.newRound);
        Do("wait 0.1");
        Assert.Equal(-1, trap.trapState);
        Assert.False(trap.warningPrefab.activeSelf);
        Assert.False(trigger.hasBeenUsed);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void TheFlamesSpareTheUntouchableTheInvulnerableAndTheShielded() {
        Play(6, 3, "Ana", "Bo", "Cy");
        CharacterBase me = CharOf(null), ana = CharOf("Ana"), bo = CharOf("Bo"), cy = CharOf("Cy");
        TrapTriggerBase trigger = Object.FindObjectOfType<TrapTriggerBase>();
        // An untouchable character does not work the switch.
        bo.isUntouchable = true;
        Place(bo, -10, 0);
        Do("wait 0.2");
        Assert.False(trigger.hasBeenUsed);
        Place(ana, -10, 0);
        Do("wait 0.1");
        Assert.True(trigger.hasBeenUsed);

        // All four are inside the flames. After 3 s only Ana has lost health, and the shield buff
        // is still on the host.
        Place(ana, -7, 0);
        Place(bo, -6, 0);
        cy.isInvulnerable = true;
        Place(cy, -5, 0);
        Place(me, -6, 0);
        me.AddBuff<B_Shield_Shield>(me);
        int[] health = new[] { me, bo, cy }.Select(c => c.state.HealthRemaining).ToArray();
        Do("wait 3");
        Assert.True(me.FindBuff<B_Shield_Shield>());
        Assert.Equal(health, new[] { me, bo, cy }.Select(c => c.state.HealthRemaining));
        Assert.True(ana.state.HealthRemaining < 100);
    }

    [Fact]
    public void TheKillZoneKillsWhoFallsIntoIt() {
        Play(6, "Ana");
        CharacterBase me = CharOf(null), ana = CharOf("Ana");
        // Untouchable Ana falls into the zone and lives. The host dies once, and the count is
        // still 1 a second later.
        ana.isUntouchable = true;
        Place(ana, 15, -3);
        Place(me, 15, -3);
        Do("wait 0.1");
        Assert.True(me.state.Dead);
        Assert.Equal(1, me.playerManager.state.deaths);
        Assert.False(ana.state.Dead);
        Do("wait 1");
        Assert.Equal(1, me.playerManager.state.deaths);
    }

    [Fact]
    public void ABreakablePadBreaksUnderWhoStandsOnItAndComesBack() {
        Play(6, "Ana");
        CharacterBase me = CharOf(null);
        BreakablePad pad = Object.FindObjectOfType<BreakablePad>();
        // The pad's layer reads 14 at 0.2 s, then 8 with a black sprite at 0.4 s. By 1.6 s its
        // collider and sprite are off, and by 2.6 s the host has fallen to death.
        Place(me, 15, 0.05f);
        Do("wait 0.2");
        Assert.Equal(14, pad.gameObject.layer);
        Do("wait 0.2");
        Assert.Equal((8, Color.black), (pad.gameObject.layer, pad.spriteRend.color));
        Do("wait 1.2");
        Assert.False(pad.colliderBox.enabled);
        Assert.False(pad.spriteRend.enabled);
        Do("wait 1");
        Assert.True(me.state.Dead);
        // Back 8 s after it broke (the death's slow motion stretches the wait).
        Do("wait 8");
        Assert.True(pad.colliderBox.enabled && pad.spriteRend.enabled);
        // It comes back with layer 14 and a blue sprite.
        Assert.Equal((14, Color.blue), (pad.gameObject.layer, pad.spriteRend.color));
    }

    [Fact]
    public void ATeleportPadSendsWhoStepsOnItToItsDestination() {
        Play(6, "Ana");
        CharacterBase me = CharOf(null);
        // (19, 0.22) is on the pad. Within 0.1 s the character is at x 0 and at y 6.5 give or take
        // 0.2.
        Place(me, 19, 0.22f);
        Do("wait 0.1");
        Assert.Equal(0, me.transform.position.x);
        Assert.Equal(6.5f, me.transform.position.y, 0.2f);
        // One effect where it left, one where it arrived; they fade away.
        Assert.Equal(2, Object.FindObjectsOfType<FadeAndDestroy>().Length);
        Do("wait 1");
        Assert.Empty(Object.FindObjectsOfType<FadeAndDestroy>());
    }

    [Fact]
    public void TheElevatorCarriesWhoStandsOnItAndItsCableFollows() {
        Play(6, "Ana");
        CharacterBase me = CharOf(null);
        Elevator elevator = Object.FindObjectOfType<Elevator>();
        Transform cable = Object.FindObjectOfType<StaticFollowElevator>().transform;
        while (elevator.transform.position.y > elevator.point1.position.y + 0.01f) Do("wait 0.1");
        Place(me, -16, elevator.transform.position.y + 0.25f);
        // 0.2 s lets the character settle on the platform before its height above it is measured.
        Do("wait 0.2");
        float height = me.transform.position.y - elevator.transform.position.y;
        while (elevator.transform.position.y < elevator.point2.position.y - 0.01f) Do("wait 0.1");
        // Precision 1 compares to one decimal place. The cable stays 3 units above the elevator.
        Assert.Equal(elevator.transform.position.y + height, me.transform.position.y, 1);
        Assert.Equal(elevator.transform.position + new Vector3(0, 3), cable.position);
    }

    [Fact]
    public void ABuildingShowsItsInsideOnlyWhileAnAllyIsIn() {
        Play(6, "Ana");
        CharacterBase me = CharOf(null), ana = CharOf("Ana");
        BuildingArea building = Object.FindObjectOfType<BuildingArea>();
        // With the host (blue) inside at x 6, the overlays fade to alpha 0 or less within 0.6 s.
        // With only Ana (red) inside, the overlay is back to alpha 1 or more.
        Place(me, 6, 0);
        Do("wait 0.6");
        Assert.True(building.buildingOverlayRender.color.a <= 0);
        Assert.True(building.subOverlays[0].color.a <= 0);
        Place(me, -20, 0);
        Place(ana, 6, 0);
        Do("wait 0.6");
        Assert.True(building.buildingOverlayRender.color.a >= 1);
    }

    [Fact]
    public void SpawnBlockersHoldTheSpawnsUntilTheRoundStarts() {
        HostMatch(6, "Ana");
        Loaded("Ana");
        PreGameSpawnAreaBlock block = Object.FindObjectOfType<PreGameSpawnAreaBlock>();
        // Blockers sit on the UncrossableWall layer until both players have picked and 5 s have
        // run. Then the layer is 0 and the walls get Exit, and a new round restores both, with
        // Enter.
        Assert.Equal(LayerMask.NameToLayer("UncrossableWall"), block.gameObject.layer);
        Do("click LoadoutSelectionHUD.Select");
        Pick("Ana", 0);
        Do("wait 5");
        Assert.Equal(0, block.gameObject.layer);
        Animator wall = block.walls[0].GetComponent<Animator>();
        Assert.Equal("Exit", wall.firedTriggers.Last());
        Mode.SendGameModeMessage(GameModeBase.gameMessageIDs.newRound);
        Do("wait 0.1");
        Assert.Equal(LayerMask.NameToLayer("UncrossableWall"), block.gameObject.layer);
        Assert.Equal("Enter", wall.firedTriggers.Last());
    }

    [Fact]
    public void BackgroundDecorIsSeededByTheServerFrameSoEveryPeerHasTheSameSky() {
        Play(6, "Ana");
        BasicBackgroundEntitySpace space = Object.FindObjectOfType<BasicBackgroundEntitySpace>();
        BackgroundEntity[] decor = Object.FindObjectsOfType<BackgroundEntity>();
        // The space places entitiesNumber decor, each one within its min and max y.
        Assert.Equal(space.entitiesNumber, decor.Length);
        Assert.All(decor, d => Assert.InRange(d.transform.position.y, space.min.y, space.max.y));

        // Two peers building the same space at the same server frame draw the same entities.
        GameObject prefab = Resources.Load<GameObject>("MapElements/Background/Space");
        BackgroungEntitySpace[] peers = { Object.Instantiate(prefab).GetComponent<BackgroungEntitySpace>(), Object.Instantiate(prefab).GetComponent<BackgroungEntitySpace>() };
        // Snapshots what already exists, so Except isolates each instance's new entities.
        var before = Object.FindObjectsOfType<BackgroundEntity>().ToList();
        peers[0].Initialize();
        var first = Object.FindObjectsOfType<BackgroundEntity>().Except(before).ToList();
        peers[1].Initialize();
        var second = Object.FindObjectsOfType<BackgroundEntity>().Except(before).Except(first).ToList();
        // Both instances are initialized in the same frame, so their types and positions match
        // pair by pair.
        Assert.Equal(first.Select(e => (e.GetType(), e.transform.position)), second.Select(e => (e.GetType(), e.transform.position)));
        Assert.Equal(space.entitiesNumber, first.Count);
    }

    [Fact]
    public void AKillSlowsTimeAndSoundsForAMomentAndTheGameEndSlowsThemForGood() {
        Play(6, "Ana");
        CharacterBase me = CharOf(null), ana = CharOf("Ana");
        // Ana's death (victim first) slows time to 0.2, with music pitch 0.2 and effects pitch
        // 0.64. 1.5 s later time is back to 1.
        Kill(ana, me);
        Do("wait 0.25");
        float music, effects;
        SoundManager.masterMixer.GetFloat("BGMPitch", out music);
        SoundManager.masterMixer.GetFloat("SFXPitch", out effects);
        Assert.Equal(0.2f, Time.timeScale, 3);
        Assert.Equal(0.2f, music, 3);
        Assert.Equal(0.64f, effects, 3);
        Do("wait 1.5");
        Assert.Equal(1f, Time.timeScale);

        // The game end outranks a kill and stays until the mode is gone.
        TimeManager.SetSlowMotionController(new TimeManager.GameEndSlowMotionController(), BoltNetwork.serverFrame);
        Do("wait 0.3");
        TimeManager.SetSlowMotionController(new TimeManager.PlayerKilledSlowMotionController(), BoltNetwork.serverFrame);
        Do("wait 3");
        Assert.Equal(0.5f, Time.timeScale);
        Object.Destroy(Mode);
        Do("wait 0.1");
        Assert.Equal(1f, Time.timeScale);
    }
}
