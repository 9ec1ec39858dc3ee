/*
 * Covers what every character shares in a hosted duel: each character's basic hit, movement and
 * jumps, hits, kills and respawn, damage scaling and received-damage callbacks, stuns and slows,
 * blocks and shields, projectiles, lag compensation, ultimate points and loadout cards, plus one
 * case where this machine joins as a client. Bob's steps are command strings; where a test reads
 * what Bob's side received, it looks at Loopback.Remote(bob), its events, control map and control
 * tokens. All but the lag-compensation test end with NoFaults.
 */
using System;
using System.Globalization;
using System.Linq;
using Bolt;
using Bolt.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Characters = TeleportBrawlData.CharactersData.Characters;

// The characters on a match map hosted here: the host plays with keys and mouse, the remote
// player Bob sends his commands through the loopback as his client would each network tick.
public class CharacterTests : DuelTest {
    /// <summary>
    /// A label counts as shown when its own active flag is set; GetComponentsInChildren(true) also
    /// finds labels under inactive parents, and activeSelf does not look at parents.
    /// </summary>
    static bool Shows(CharacterBase c, string text) {
        return c.characterWorldHUD.GetComponentsInChildren<Text>(true).Any(t => t.text == text && t.gameObject.activeSelf);
    }

    // Steps "seconds:command" separated by '|'; {0} is the host's centre, {1} that centre from Bob's,
    // {2} the side the host is on.
    [Theory]
    [InlineData(Characters.Swordsman, 9, "0:SkillInputID=0 SkillInputType=1 MovementX={2}|0.6:")]
    [InlineData(Characters.Archer, 10, "0:SkillInputID=0 SkillInputType=1 SkillTargetPosition={0}|0.5:SkillInputID=0 SkillInputType=2 SkillTargetPosition={0}|"
        + "0:SkillInputID=0 SkillInputType=3 Token=2 SkillTargetPosition={0}|0.6:SkillTargetPosition={0}")]
    [InlineData(Characters.Assassin, 15, "0:SkillInputID=0 SkillInputType=1 MovementX={2}|0.8:")]
    [InlineData(Characters.Shield, 7, "0:SkillInputID=0 SkillInputType=1 MovementX={2}|0.8:")]
    [InlineData(Characters.Sniper, 15, "0:SkillInputID=0 SkillInputType=1 SkillTargetPosition={0}|0.8:SkillTargetPosition=-20,0.6")]
    [InlineData(Characters.Nightmare, 10, "0:SkillInputID=0 SkillInputType=1 SkillTargetPosition={1}|1.2:SkillTargetPosition={1}")]
    public void EachCharacterSpawnsWalksAndHitsWithItsBasicAttack(Characters character, int damage, string steps) {
        // The host always plays the Assassin; Bob plays the character under test.
        Match(Characters.Assassin, character);
        Assert.Equal(his.maxHealth, his.healthRemaining);
        Approach(1.2f);
        string center = At(me.characterCenter), offset = At(me.characterCenter - his.characterCenter);
        // Each step splits on ':' into seconds and command, so "0.6:" gives Bob an empty command
        // and 0.6 s; the invariant culture makes "0.6" parse the same on any locale.
        foreach (string step in steps.Split('|')) {
            string[] s = step.Split(':');
            Bob(string.Format(s[1], center, offset, Side), float.Parse(s[0], CultureInfo.InvariantCulture));
        }
        // The host loses exactly the damage given for that character, e.g. 9 for the Swordsman.
        Assert.Equal(me.maxHealth - damage, me.healthRemaining);
        NoFaults();
    }

    [Fact]
    public void BobWalksFacesJumpsDoubleJumpsOntoAPlatformAndDropsThrough() {
        Match(Characters.Assassin, Characters.Swordsman);
        float x = his.transform.position.x;
        // Half a second to the right must cover 2.3 to 2.6 units and flip the sprite through
        // localScale.x.
        Bob("MovementX=1", 0.5f);
        Assert.InRange(his.transform.position.x - x, 2.3f, 2.6f);
        Assert.True(his.state.Running && his.state.facingRight && his.transform.localScale.x == 1);
        Bob("MovementX=-1", 0.1f);
        Assert.True(!his.state.facingRight && his.transform.localScale.x == -1);
        Assert.Equal(his.transform.position, his.state.Position);

        // Held jump against a jump let go at once: the short jump is cut when the button is up.
        float Peak(string first, string then, float seconds) {
            Bob(first);
            bobsInput = then;
            float top = his.transform.position.y;
            for (int i = 0; i < seconds * 60; i++) { Engine.Frame(); top = Mathf.Max(top, his.transform.position.y); }
            bobsInput = "";
            return top;
        }
        // Jump=2 keeps the button held for the full jump; an empty input lets go at once, and that
        // jump must peak over a unit lower.
        float full = Peak("Jump=1", "Jump=2", 1.2f), cut = Peak("Jump=1", "", 1.2f);
        Assert.True(his.characterController.isLanded);
        Assert.InRange(full, 2.5f, 3.2f);
        Assert.True(cut < full - 1, cut + " against " + full);

        // Under a one-way platform: the extra jump lifts him through it and he lands on top; a
        // third press in the air does nothing; down and jump drop him through it.
        var platform = UnityEngine.Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.gameObject.layer == 14 && c.bounds.max.y < 5)
            .OrderBy(c => Mathf.Abs(c.bounds.center.x - his.transform.position.x)).First();
        // Up to 600 walking steps toward its centre until he is within 0.3 units of it.
        for (int i = 0; i < 600 && Mathf.Abs(his.transform.position.x - platform.bounds.center.x) > 0.3f; i++)
            Bob("MovementX=" + (his.transform.position.x > platform.bounds.center.x ? -1 : 1));
        // A ground jump then the extra jump leaves none in reserve; the third press must change
        // nothing and he settles on the platform top.
        Peak("Jump=1", "Jump=2", 0.4f);
        Peak("Jump=1", "Jump=2", 0.5f);
        Assert.Equal(0, his.extraJumpsLeft);
        Peak("Jump=1", "", 1f);
        Assert.True(his.characterController.isLanded);
        Assert.Equal(platform.bounds.max.y, his.transform.position.y, 2);
        // Down with jump drops him through; after a second he stands below the platform's
        // underside.
        Bob("MovementY=-1 Jump=1");
        Bob("", 1f);
        Assert.True(his.characterController.isLanded && his.transform.position.y < platform.bounds.min.y);
        NoFaults();
    }

    [Fact]
    public void AHitConfirmsToTheDealerAKillIsFedAndRespawnRestoresHealth() {
        Match(Characters.Assassin, Characters.Swordsman);
        CharacterBase killedBy = null, victim = null;
        his.hasKilledEvent += v => victim = v;
        me.killedByEvent += k => killedBy = k as CharacterBase;
        Approach(1.2f);
        // Left at 5 health so Bob's 9-damage Swordsman hit kills.
        me.DealDamage(me.healthRemaining - 5, GenericKillers.Killers.Trap);
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Bob("", 0.6f);
        // Bob's side must get a HitConfirmEvent, and the kill must move the host into the dead
        // list, fire both events, start Bob's streak and name him in the kill feed.
        Assert.Contains(Loopback.Remote(bob).events, e => e is HitConfirmEvent);
        Assert.True(me.isDead && me.healthRemaining == 0);
        Assert.Contains(me, Manager.singleton.DeadCharacters);
        Assert.DoesNotContain(me, Manager.singleton.AliveCharacters);
        Assert.Same(me, victim);
        Assert.Same(his, killedBy);
        Assert.Equal(1, his.killStreakManager.currentKillStreak);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<KillInfoHud>(), k => k.killerField.text == "Bob");

        // Seven seconds is enough to respawn at full health with control back.
        Run(7f);
        Assert.False(me.isDead);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        Assert.Contains(me, Manager.singleton.AliveCharacters);
        Assert.True(me.entity.hasControl);
        // A Fall death names the killer Fall in the feed.
        me.DealDamage(me.maxHealth, GenericKillers.Killers.Fall);
        Engine.Frame();
        Assert.True(me.isDead);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<KillInfoHud>(), k => k.killerField.text == "Fall");
        NoFaults();
    }

    // Killed in the air, the body falls through the floor for a second, then collides again.
    [Fact]
    public void ADeathInTheAirDropsTheBodyThroughTheFloorForASecond() {
        Match(Characters.Assassin, Characters.Swordsman);
        float ground = his.transform.position.y;
        // Kept to check the mask comes back after the death animation.
        int mask = his.characterController.layerCollisionMask;
        Bob("Jump=1", 0.2f);
        his.DealDamage(999, GenericKillers.Killers.Trap);
        Run(0.1f);
        Assert.Equal("DieAir", his.characterAnimator.firedTriggers.Last());
        // A mask of 0 collides with nothing, so the body sinks; the loop waits up to 600 frames
        // for deathAnimation to end.
        Assert.Equal(0, (int)his.characterController.layerCollisionMask);
        for (int i = 0; i < 600 && his.deathAnimation; i++) Run(1f / 60);
        Assert.True(his.transform.position.y < ground - 1);
        Assert.Equal(mask, (int)his.characterController.layerCollisionMask);
        NoFaults();
    }

    [Fact]
    public void DamageIsScaledSkippedWhenProtectedAndPassedToCallbacksByPriority() {
        Match(Characters.Assassin, Characters.Swordsman);
        int hp = me.healthRemaining;
        his.damageScaleModifier = 2;
        // His scale of 2 doubles the 5 so the host loses 10; with both flags false the 5 is taken
        // as is, and an invulnerable or untouchable target loses nothing.
        me.DealDamage(his, 5);
        Assert.Equal(hp -= 10, me.healthRemaining);
        me.DealDamage(his, 5, false, false);
        Assert.Equal(hp -= 5, me.healthRemaining);
        me.isInvulnerable = true;
        me.DealDamage(his, 5);
        me.isInvulnerable = false;
        me.isUntouchable = true;
        me.DealDamage(his, 5);
        me.isUntouchable = false;
        Assert.Equal(hp, me.healthRemaining);

        // A hit runs the callbacks in priority order up to the first one that ignores it (the hit is
        // then lost); each runs once, the rest wait for the next hit.
        string calls = "";
        void Add(int priority, bool ignore, string name) {
            me.AddReceivedDamageCallback(new CharacterBase.ReceivedDamageCallBack(priority, ignore, a => calls += name));
        }
        // Priorities -3, 5, 10 and 20 run in that order as a, b, c, d; c ignores, so the first hit
        // stops after c and deals nothing.
        Add(20, false, "d");
        Add(5, false, "b");
        Add(10, true, "c");
        Add(-3, false, "a");
        me.DealDamage(his, 5);
        Assert.Equal("abc", calls);
        Assert.Equal(hp, me.healthRemaining);
        // The second hit runs only d, which has not run yet, and lands at the doubled 10.
        me.DealDamage(his, 5);
        Assert.Equal("abcd", calls);
        Assert.Equal(hp -= 10, me.healthRemaining);
        me.Heal(me, 1000);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        NoFaults();
    }

    [Fact]
    public void AStunRevokesControlUntilItEndsAndSlowsExpireOrGoOnDeath() {
        Match(Characters.Assassin, Characters.Swordsman);
        // The host hits Bob's block: the Swordsman's block stuns the attacker.
        Approach(1.2f);
        int bobsHealth = his.healthRemaining, bobsPoints = his.state.ultimatePoints;
        // Bob blocks with skill 3; the host's hit into it costs Bob nothing, earns him at least 10
        // points and stuns the host.
        Bob("SkillInputID=3 SkillInputType=1");
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.3f);
        Assert.Equal(bobsHealth, his.healthRemaining);
        Assert.True(his.state.ultimatePoints >= bobsPoints + 10);
        Assert.Contains(Loopback.Remote(bob).events, e => e is SkillCustomEventReliable);
        Assert.NotNull(me.FindBuff<B_BlockedStun>());
        Assert.True(me.isStunned && !me.entity.hasControl);
        // The stun shows the localized stunned status on the host's world HUD.
        Assert.True(Shows(me, Localization.game.stunnedStatus));
        // Half a second later the stun is gone and control returns with a token marked stunEnd.
        Run(0.5f);
        Assert.Null(me.FindBuff<B_BlockedStun>());
        Assert.True(!me.isStunned && me.entity.hasControl);
        Assert.True(((CharacterGainControlToken)me.entity.controlGainedToken).stunEnd);

        // Bob's own client loses control while stunned and gets it back with the stunEnd token;
        // a second stun on top leaves no stun visual once both end.
        his.AddBuff<B_BlockedStun>(me);
        // Stunning Bob reaches his side as an AttachBuffEvent and a control loss whose token is
        // marked stunned.
        Assert.Contains(Loopback.Remote(bob).events, e => e is AttachBuffEvent a && a.buffTarget == his.entity);
        Assert.False(Loopback.Remote(bob).control.ContainsKey(his.entity));
        Assert.True(((CharacterLostControlToken)Loopback.Remote(bob).controlLostToken).stunned);
        Run(0.2f);
        // A second stun 0.2 s into the first; once both end, Bob's control token is marked stunEnd
        // and no StunAnimationPrefab child remains.
        his.AddBuff<B_BlockedStun>(me);
        Run(0.6f);
        Assert.True(((CharacterGainControlToken)Loopback.Remote(bob).control[his.entity]).stunEnd);
        Assert.Contains(Loopback.Remote(bob).events, e => e is RemoveBuffEvent);
        Assert.DoesNotContain(his.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("StunAnimationPrefab"));

        // The ghost arrow slow halves movement, shows the slowed status and expires within 3.1 s,
        // leaving no buffs.
        his.AddBuff<B_GhostArrowSlow>(me);
        Assert.Equal(0.5f, his.movementVelScale);
        Assert.True(Shows(his, Localization.game.slowedStatus));
        Run(3.1f);
        Assert.Equal(1f, his.movementVelScale);
        Assert.Empty(his.buffList);
        // Buffs go on death, the ultimate's effect with them.
        his.AddBuff<B_GhostArrowSlow>(me);
        his.AddBuff<B_UltimateEffect>(his);
        // Death must clear both buffs, their components and the Effect object, and reset movement
        // to 1.
        his.DealDamage(999, GenericKillers.Killers.Trap);
        Engine.Frame();
        Assert.Empty(his.buffList);
        Assert.Null(his.GetComponent<BuffBase>());
        Assert.DoesNotContain(his.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Effect"));
        Assert.Equal(1f, his.movementVelScale);
        NoFaults();
    }

    [Fact]
    public void ABlockTakesTheHitBeforeAShieldWhichTakesTheNext() {
        Match(Characters.Archer, Characters.Shield);
        Approach(3f);
        // Bob's skill 4 puts up the Shield buff; then he blocks with skill 3.
        Bob("SkillInputID=4 SkillInputType=1");
        Bob("", 0.2f);
        Assert.NotNull(his.FindBuff<B_Shield_Shield>());
        int hp = his.healthRemaining;
        Bob("SkillInputID=3 SkillInputType=1");
        // Three arrows: the block takes the first, the shield the second and goes, and the third
        // costs 10.
        Host(0.5f, his.characterCenter, KeyCode.Mouse0);
        Run(0.5f);
        Assert.Equal(hp, his.healthRemaining);
        Assert.NotNull(his.FindBuff<B_Shield_Shield>());
        Host(0.5f, his.characterCenter, KeyCode.Mouse0);
        Run(0.5f);
        Assert.Equal(hp, his.healthRemaining);
        Assert.Null(his.FindBuff<B_Shield_Shield>());
        Host(0.5f, his.characterCenter, KeyCode.Mouse0);
        Run(0.5f);
        Assert.Equal(hp - 10, his.healthRemaining);
        NoFaults();
    }

    // Bob draws his bow toward a point and lets go with the given arrow (2: the plain one).
    void BobShoots(Vector2 target, int arrow) {
        string at = " SkillTargetPosition=" + At(target);
        Bob("SkillInputID=0 SkillInputType=1" + at);
        Bob("SkillInputID=0 SkillInputType=2" + at, 0.45f);
        Bob("SkillInputID=0 SkillInputType=3 Token=" + arrow + at);
        // Keeps Bob aiming at the same point after the release.
        bobsInput = at;
    }

    [Fact]
    public void ArrowsFlyWithUniqueIdsHitWithTheirOwnDamageAndStopAtWalls() {
        Match(Characters.Assassin, Characters.Archer);
        int hp = me.healthRemaining;
        BobShoots(me.characterCenter, 2);
        Run(0.05f);
        var arrow = Assert.Single(Manager.singleton.createdProjectiles);
        float x = arrow.transform.position.x;
        Engine.Frame();
        // One frame on, the arrow must be moving toward the host's side.
        Assert.Equal(Side, Math.Sign(arrow.transform.position.x - x));
        Run(0.4f);
        Assert.Equal(hp - 10, me.healthRemaining);
        // A hit removes the arrow: Bob's side receives a RemoveProjectileEvent with its id and the
        // Manager's list empties.
        Assert.Contains(Loopback.Remote(bob).events, e => e is RemoveProjectileEvent r && r.projectileUniqueID == arrow.projectileUniqueID);
        Assert.True(arrow == null && Manager.singleton.createdProjectiles.Count == 0);

        // Away from the host into the wall; the next one gets its own id.
        BobShoots(his.characterCenter - new Vector2(50 * Side, 0), 2);
        Run(0.05f);
        var second = Assert.Single(Manager.singleton.createdProjectiles);
        Assert.NotEqual(arrow.projectileUniqueID, second.projectileUniqueID);
        Run(1f);
        Assert.True(second == null);
        Assert.Equal(hp - 10, me.healthRemaining);

        // The scatter arrow splits at the wall into five arrows on the host too (skill id 10).
        Run(1f);
        // Token 1 releases the scatter arrow; up to 120 frames are waited for the split.
        BobShoots(his.characterCenter - new Vector2(50 * Side, 0), 1);
        for (int i = 0; i < 120 && !Manager.singleton.createdProjectiles.OfType<ArcherScatteredArrow>().Any(); i++) Engine.Frame();
        Assert.Equal(5, Manager.singleton.createdProjectiles.OfType<ArcherScatteredArrow>().Count());
        NoFaults();
    }

    [Fact]
    public void TheSnipersBlastLeavesItsSlowFieldOnTheHost() {
        Match(Characters.Assassin, Characters.Sniper);
        string at = "SkillTargetPosition=" + At(me.characterCenter);
        // Bob's skill 2 aimed at the host: one slow field, the gravity slow buff and 10 damage.
        Bob("SkillInputID=2 SkillInputType=1 " + at);
        Bob(at, 0.6f);
        Assert.Single(Manager.singleton.createdProjectiles.OfType<SniperSlowField>());
        Assert.NotNull(me.FindBuff<B_Sniper_GravitySlow>());
        Assert.Equal(me.maxHealth - 10, me.healthRemaining);
        NoFaults();
    }

    // The host's own and AI characters cast without rewind and are checked against the newest
    // state; a remote caster's latency rewinds that many commands (plus one frame).
    [Fact]
    public void LagCompensationPicksTheNewestStateWithoutRewindAndOlderOnesForLatency() {
        Match(Characters.Assassin, Characters.Swordsman);
        var centers = new System.Collections.Generic.List<Vector2>();
        // Eight left-moving commands, each followed by a record of Bob's centre.
        for (int i = 0; i < 8; i++) {
            Bob("MovementX=-1");
            centers.Add(his.characterCenter);
        }
        // -1 and 0 both give the newest state (centers[7]); 0.055 s of latency gives the state
        // three commands older (centers[4]).
        Assert.Equal(centers[7], his.lagCompensationStates.RetrieveLagCompensatedState(-1).colliderCenterPosition);
        Assert.Equal(centers[4], his.lagCompensationStates.RetrieveLagCompensatedState(0.055f).colliderCenterPosition);
        Assert.Equal(centers[7], his.lagCompensationStates.RetrieveLagCompensatedState(0).colliderCenterPosition);
    }

    [Fact]
    public void UltimatePointsComeFromHitsAndTheAutoChargeAndTheUltimateNeedsAFullMeter() {
        Match(Characters.Assassin, Characters.Swordsman);
        Approach(1.2f);
        int bobs = his.state.ultimatePoints;
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Bob("", 0.6f);
        // Bob's landed hit earns him 4 to 6 points.
        Assert.InRange(his.state.ultimatePoints, bobs + 4, bobs + 6);

        // The step delay comes from OnValidate: 2 points every 300 / (100 / 2) = 6 seconds.
        Assert.Equal(6f, me.ultimateChargerStepDelay, 3);
        int points = me.state.ultimatePoints;
        // Zeroing the counter starts the 6 s step now: nothing at 5.9 s, 2 points by 6.1 s.
        me.ultimateAutoChargerCounter = 0;
        Run(5.9f);
        Assert.Equal(points, me.state.ultimatePoints);
        Run(0.2f);
        Assert.Equal(points + 2, me.state.ultimatePoints);
        Host(0.05f, his.characterCenter, KeyCode.R);
        Assert.Null(me.skillBeingCast);
        // 500 is clamped to ultimateMaxPoints, and casting then empties the meter.
        me.AddUltimatePoints(500);
        Assert.Equal(me.ultimateMaxPoints, me.state.ultimatePoints);
        Host(0.05f, his.characterCenter, KeyCode.R);
        Assert.IsType<S_Assassin_Ultimate>(me.skillBeingCast);
        Assert.Equal(0, me.state.ultimatePoints);
        NoFaults();
    }

    [Fact]
    public void LoadoutCardsModifyTheCharacterWhenItAttaches() {
        // Bob's Swordsman with cards 0, 1 and 2: health starts at 85, and his hit takes 11 where
        // the card-less one took 9.
        Match(1, Characters.Assassin, null, Characters.Swordsman, new[] { 0, 1, 2 });
        Assert.Equal(85, his.healthRemaining);
        Approach(1.2f);
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Bob("", 0.6f);
        Assert.Equal(me.maxHealth - 11, me.healthRemaining);
        NoFaults();
    }

    // Joe joins Hal's running match: Hal's character on Joe's client is a proxy of Hal's state.
    [Fact]
    public void AnotherPlayersCharacterOnAClientFollowsTheHostsState() {
        Start();
        Peer.Run("answer accept 1 7");
        Peer.Run("host-scene Inner City 1");
        Peer.Run("session Den progress=true");
        // The menu steps open the join screen, pick the session listed as Den and enter it.
        foreach (string c in new[] { "key Escape", "release Escape", "click MultiplayerMenu.JoinGame", "wait 0.1",
            "click SessionListItem[Den].OnPointerDown", "click JoinServerMenu.EnterSession", "wait 0.1" }) Commands.Run(c);
        Peer.Run("host-player Hal");
        Peer.Run("host-player Joe 0 mine");
        // A Swordsman spawned by the host with 100 health, then given position, facing and 60
        // health through its state.
        var entity = Loopback.HostEntity(new PrefabId(9, "Characters/Swordsman"), new CharacterAttachedToken { selectedCardsID = new[] { -1, -1, -1 } }, false, null, ("HealthRemaining", 100));
        var hal = entity.GetComponent<CharacterBase>();
        Loopback.HostState(entity, "Position", new Vector3(4, 1, 0));
        Loopback.HostState(entity, "facingRight", false);
        Loopback.HostState(entity, "HealthRemaining", 60);
        // After one frame the proxy takes the position, faces left and shows 60 / 100 = 0.6 as the
        // smallest of its HUD slider values.
        Engine.Frame();
        Assert.Equal(new Vector3(4, 1, 0), hal.transform.position);
        Assert.Equal(-1, hal.transform.localScale.x);
        Assert.Equal(2, hal.characterAnimator.GetFloat("AirState"));
        Assert.Equal(0.6f, hal.characterWorldHUD.GetComponentsInChildren<Slider>(true).Min(x => x.value), 3);
        NoFaults();
    }
}
