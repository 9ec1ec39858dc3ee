/*
 * Exercises the Archer's kit in hosted duels: the held bow draw, the ghost and scatter arrows
 * armed with Shift and E, the blink on the right mouse button, the block and the ultimate volley.
 * Input comes from the host's keys and mouse or from Bob's command strings; time is advanced and
 * the tests check health, points, buffs, cooldowns, the Archer's ExtraState, the Manager's
 * projectiles and the names collected in heard. Every test closes with NoFaults.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Characters = TeleportBrawlData.CharactersData.Characters;

// The host plays the Archer; Bob's Assassin stands to his right (or beside him as an ally).
public class ArcherTests : DuelTest {
    static readonly Vector2 right = new Vector2(1, 0), up = new Vector2(0, 1);
    S_Archer_SpecialArrowManager Arrows { get { return me.GetComponent<S_Archer_SpecialArrowManager>(); } }
    /// <summary>
    /// Every projectile of type T in the Manager's list, used to count arrows in flight by kind.
    /// </summary>
    static IEnumerable<T> Flying<T>() where T : ProjectileController { return Manager.singleton.createdProjectiles.OfType<T>(); }

    [Fact]
    public void AHeldDrawShootsOnReleaseAndAnEarlyReleaseCancelsIt() {
        Match(Characters.Archer, null, Characters.Assassin);
        var shot = me.FindSkill<S_ArcherShootArrow>();
        int hp = his.healthRemaining, points = me.state.ultimatePoints;
        // A lambda, not a value: each read gives his centre at that moment, so the aim follows him
        // while the draw is held.
        aim = () => his.characterCenter;
        Engine.Press(KeyCode.Mouse0);
        Run(0.5f);
        // Half a second of holding leaves the draw at ExtraState 3 with nothing fired; the release
        // gives 1 and, once the arrow has landed, 0.
        Assert.Equal(3, me.state.ExtraState);
        Assert.Empty(Flying<ProjectileController>());
        Engine.Release(KeyCode.Mouse0);
        Run(0.05f);
        Assert.Equal(1, me.state.ExtraState);
        Assert.Single(Flying<ArcherBasicArrow>());
        Run(0.4f);
        // One plain arrow: 10 damage to Bob, 5 ultimate points for the Archer, and heard holds
        // only the draw and the shot.
        Assert.Equal(hp - 10, his.healthRemaining);
        Assert.Equal(points + 5, me.state.ultimatePoints);
        Assert.Equal(0, me.state.ExtraState);
        Assert.Equal(new[] { "BowDraw", "Shot" }, heard);

        // Let go too early: no arrow and no cooldown.
        Host(0.2f, his.characterCenter, KeyCode.Mouse0);
        Run(0.5f);
        Assert.Equal(hp - 10, his.healthRemaining);
        Assert.False(shot.isInCooldown);
        Assert.Equal(0, me.state.ExtraState);
        NoFaults();
    }

    // Another skill's input in the middle of a draw cancels it (sent by Bob's client, which
    // replaces it with the drawing skill's own while the button is still held).
    [Fact]
    public void AnotherSkillsInputCancelsTheDraw() {
        Match(Characters.Assassin, null, Characters.Archer);
        string at = " SkillTargetPosition=" + At(me.characterCenter);
        Bob("SkillInputID=0 SkillInputType=1" + at);
        Bob("SkillInputID=0 SkillInputType=2" + at, 0.2f);
        Assert.Equal(3, his.state.ExtraState);
        // Skill 3's press lands mid-draw, so the release with Token=2 that follows must fire
        // nothing; 0.6 s of aim-only commands gives any arrow time to hit.
        Bob("SkillInputID=3 SkillInputType=1" + at);
        Bob("SkillInputID=0 SkillInputType=3 Token=2" + at);
        Bob(at, 0.6f);
        Assert.Null(his.skillBeingCast);
        Assert.Empty(Flying<ProjectileController>());
        Assert.Equal(0, his.state.ExtraState);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        NoFaults();
    }

    [Fact]
    public void TheArmedGhostArrowIsTheNextShotItPiercesPassesWallsSlowsAndGoesOnCooldown() {
        Match(Characters.Archer, null, Characters.Assassin);
        var ghost = me.FindSkill<S_Archer_Special_GhostArrow>();
        int hp = his.healthRemaining;
        // Shift arms the ghost arrow (arrowActive 0), E switches to the scatter arrow (1), E again
        // disarms, and Shift re-arms the ghost, as the heard sequence confirms.
        Host(0.02f, me.characterCenter, KeyCode.LeftShift);
        Assert.Equal(0, Arrows.arrowActive);
        Host(0.02f, me.characterCenter, KeyCode.E);
        Assert.Equal(1, Arrows.arrowActive);
        Host(0.02f, me.characterCenter, KeyCode.E);
        Assert.False(Arrows.isActive);
        Host(0.02f, me.characterCenter, KeyCode.LeftShift);
        Assert.Equal(new[] { "GhostSwitch", "ScatterSwitch", "GhostSwitch" }, heard);
        Host(0.6f, his.characterCenter, KeyCode.Mouse0);
        float farthest = 0;
        // Sixty 1/60 s frames, one second of flight; DefaultIfEmpty keeps the previous farthest x
        // once the arrow is gone, so Max never meets an empty sequence.
        for (int i = 0; i < 60; i++) {
            Run(1f / 60);
            farthest = Flying<ArcherGhostArrow>().Select(a => a.transform.position.x).DefaultIfEmpty(farthest).Max();
        }
        // Past x = 21 the arrow has flown on through Bob and the walls; the hit costs him 8 health
        // and halves his movement speed.
        Assert.True(farthest > 21, "the arrow stopped at " + farthest);
        Assert.Equal(hp - 8, his.healthRemaining);
        Assert.NotNull(his.FindBuff<B_GhostArrowSlow>());
        Assert.Equal(0.5f, his.movementVelScale);
        Assert.Contains("GhostShot", heard);
        Assert.True(ghost.isInCooldown && !Arrows.isActive);

        // On cooldown it cannot be armed; the next shot is a plain arrow.
        Host(0.02f, me.characterCenter, KeyCode.LeftShift);
        Assert.False(Arrows.isActive);
        Host(0.6f, his.characterCenter, KeyCode.Mouse0);
        Assert.Single(Flying<ArcherBasicArrow>());
        Run(7f);
        Assert.False(ghost.isInCooldown);
        NoFaults();
    }

    // The split takes the ids after its event's own, so the next arrow gets a new one.
    [Theory]
    [InlineData(-1, 5)]
    [InlineData(25, 10)]
    public void TheScatterArrowSplitsAtAWallIntoArrowsWithIdsOfTheirOwn(int card, int count) {
        // Card -1 leaves the split at 5 arrows; card 25 raises it to 10.
        Match(Characters.Archer, new[] { card }, Characters.Assassin);
        var scatter = me.FindSkill<S_Archer_Special_ScatterArrow>();
        Host(0.02f, me.characterCenter, KeyCode.E);
        // Aimed 30 units straight up so the arrow meets a wall; the loop then waits up to 120
        // frames (2 s) for the split.
        Host(0.6f, me.characterCenter + 30 * up, KeyCode.Mouse0);
        for (int i = 0; i < 120 && !Flying<ArcherScatteredArrow>().Any(); i++) Run(1f / 60);
        int[] ids = Flying<ArcherScatteredArrow>().Select(a => a.projectileUniqueID).ToArray();
        Assert.Equal(count, ids.Distinct().Count());
        Assert.Empty(Flying<ArcherScatterArrow>());
        Assert.True(scatter.isInCooldown);
        Assert.Contains("ScatterShot", heard);
        Host(0.6f, his.characterCenter, KeyCode.Mouse0);
        Assert.DoesNotContain(Flying<ArcherBasicArrow>().Single().projectileUniqueID, ids);
        NoFaults();
    }

    [Fact]
    public void WithTheCardsTheGhostArrowSpeedsAlliesAndTheScatteredArrowsHealThem() {
        // Cards 21 and 24 with Bob as an ally: the ghost arrow must leave his health alone and
        // scale his movement by 1.5 instead of slowing it.
        Match(Characters.Archer, new[] { 21, 24 }, Characters.Assassin, true);
        int hp = his.healthRemaining;
        Host(0.02f, me.characterCenter, KeyCode.LeftShift);
        Host(0.6f, his.characterCenter, KeyCode.Mouse0);
        Run(0.5f);
        Assert.Equal(hp, his.healthRemaining);
        Assert.NotNull(his.FindBuff<B_Archer_GhostSpeed>());
        Assert.Equal(1.5f, his.movementVelScale);
        Assert.Null(his.FindBuff<B_GhostArrowSlow>());

        his.DealDamage(me, 30, false);
        Host(0.02f, me.characterCenter, KeyCode.E);
        Host(0.6f, me.characterCenter - 30 * right, KeyCode.Mouse0);
        Run(1f);
        // Health must rise above hp - 30 in steps of 3: one healing arrow leaves hp - 27, two
        // leave hp - 24.
        Assert.True(his.healthRemaining > hp - 30 && (his.healthRemaining - hp) % 3 == 0, his.healthRemaining.ToString());
        NoFaults();
    }

    [Fact]
    public void TheTeleportBlinksUntouchableTowardTheCursorAndResumesTheDrawItCut() {
        Match(Characters.Archer, null, Characters.Assassin);
        var teleport = me.FindSkill<S_Archer_Teleport>();
        Vector2 from = me.characterCenter;
        // Aimed 30 units left: for 0.2 s the Archer stays put but untouchable, then lands 18 units
        // left, not the full 30.
        Host(0.02f, from - 30 * right, KeyCode.Mouse1);
        Run(0.2f);
        Assert.True(me.isUntouchable);
        Assert.Equal(from, me.characterCenter);
        Run(0.5f);
        Assert.Equal(from.x - 18, me.characterCenter.x, 2);
        Assert.False(me.isUntouchable);
        Assert.True(teleport.isInCooldown);
        Assert.Contains("Teleport", heard);

        // A stun cuts the blink short and the Archer can be hit again.
        Run(4.5f);
        Vector2 at = me.characterCenter;
        Host(0.02f, from, KeyCode.Mouse1);
        Run(0.1f);
        // A stun 0.1 s into the blink: no move, and untouchability is lost.
        me.AddBuff<B_BlockedStun>(his);
        Run(0.8f);
        Assert.Equal(at, me.characterCenter);
        Assert.False(me.isUntouchable);

        // Blinking in the middle of a draw: the draw goes on afterwards and the arrow flies on release.
        Run(4.5f);
        Engine.Press(KeyCode.Mouse0);
        Run(0.2f);
        // A 5-unit blink 0.2 s into a held draw takes over skillBeingCast; afterwards the shot
        // skill is back at ExtraState 3 and the still-held button fires on release.
        Host(0.02f, at + 5 * right, KeyCode.Mouse1);
        Assert.Same(teleport, me.skillBeingCast);
        Run(0.8f);
        Assert.Equal(at.x + 5, me.characterCenter.x, 2);
        Assert.IsType<S_ArcherShootArrow>(me.skillBeingCast);
        Assert.Equal(3, me.state.ExtraState);
        Engine.Release(KeyCode.Mouse0);
        Run(0.05f);
        Assert.Single(Flying<ArcherBasicArrow>());
        NoFaults();
    }

    [Fact]
    public void ABlockedHitRefreshesTheTeleportAndShowsTheHitSide() {
        Match(Characters.Archer, null, Characters.Assassin);
        var teleport = me.FindSkill<S_Archer_Teleport>();
        Host(0.02f, me.characterCenter + 3 * right, KeyCode.Mouse1);
        Run(1f);
        Approach(1.2f);
        Assert.True(teleport.isInCooldown);
        // Bob attacks while walking toward the host and the host blocks with Q: no health lost,
        // the teleport cooldown cleared and HitRight fired on the block animator.
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Host(0.05f, his.characterCenter, KeyCode.Q);
        Run(0.3f);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        Assert.False(teleport.isInCooldown);
        Assert.Contains("HitRight", me.FindSkill<S_Archer_Block>().blockAnimator.firedTriggers);
        Assert.Equal("Blocked", heard.Last());
        NoFaults();
    }

    [Theory]
    [InlineData(-1, 20, 4)]
    [InlineData(27, 10, 8)]
    public void TheUltimateVolleysArrowsAtTheCursorWhileTheArcherWalksSlowly(int card, int arrows, int damage) {
        Match(Characters.Archer, new[] { card }, Characters.Assassin);
        // 200 health so neither volley can kill Bob: 20 arrows of 4 and 10 arrows of 8 both take
        // 80, leaving 120.
        his.maxHealth = his.state.HealthRemaining = 200;
        me.AddUltimatePoints(me.ultimateMaxPoints);
        Run(0.1f);
        heard.Clear();
        Host(0.05f, his.characterCenter, KeyCode.R);
        aim = () => his.characterCenter;
        Assert.IsType<S_Archer_Ultimate>(me.skillBeingCast);
        Assert.Equal(2, me.state.ExtraState);
        float x = me.transform.position.x;
        // Held A: the first 0.7 s must not move the Archer at all, the following second must move
        // him only 2 to 2.7 units left.
        Engine.Press(KeyCode.A);
        Run(0.7f);
        Assert.Equal(x, me.transform.position.x);
        Run(1f);
        Engine.Release(KeyCode.A);
        Assert.InRange(x - me.transform.position.x, 2, 2.7f);
        Run(4f);
        Assert.Null(me.skillBeingCast);
        Assert.Equal(arrows, heard.Count(h => h == "Shot"));
        Assert.Equal(200 - arrows * damage, his.healthRemaining);
        Assert.Equal(0, me.state.ExtraState);
        NoFaults();
    }
}
