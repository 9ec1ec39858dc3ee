/*
 * Runs the SHIELD against the scripted Swordsman, Bob, once per skill and for chosen cards, passed
 * to Match as a three-slot array. Host taps a key aimed at a point, Bob replays scripted input,
 * and Run advances time, so each check falls at a moment picked against the skill's timing. Two
 * tests share the throw-and-explode helper, which waits on the projectile frame by frame. Every
 * test ends with NoFaults.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Characters = TeleportBrawlData.CharactersData.Characters;

// The host plays the SHIELD (slots: mouse 0 basic, mouse 1 throw/explode, Shift immolate, Q block,
// E self shield, R overdrive) against Bob.
public class ShieldTests : DuelTest {
    /// <summary>
    /// No cards in any of the three slots.
    /// </summary>
    static readonly int[] none = { -1, -1, -1 };
    /// <summary>
    /// Typed view of the host's character, used for state that only the SHIELD has.
    /// </summary>
    C_SHIELD shield { get { return (C_SHIELD)me; } }

    [Fact]
    public void TheBasicAttackHitsInItsLateFramesAndSlowsWithTheCard() {
        Match(Characters.Shield, new[] { 8, -1, -1 }, Characters.Swordsman);
        Approach(1.2f);
        int points = me.state.ultimatePoints;
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        // Nothing has landed after 0.3 s, and the 6 damage is in by 0.6 s; that gap is what puts
        // the hit late in the swing.
        Run(0.3f);
        Assert.Equal(his.maxHealth, his.healthRemaining);
        Run(0.3f);
        Assert.Equal(his.maxHealth - 6, his.healthRemaining);
        Assert.InRange(me.state.ultimatePoints, points + 5, points + 7);
        Assert.NotNull(his.FindBuff<B_Shield_BasicAttackSlow>());
        // The card's slow leaves Bob at 0.7 of his speed.
        Assert.Equal(0.7f, his.movementVelScale, 3);
        NoFaults();
    }

    // The cards: a shield lasts 2 s, gives +0.25 damage while applied and heals and speeds up the
    // shielded one when it breaks.
    [Fact]
    public void ATapShieldsItselfAndTheShieldTakesOneHitForPointsWithTheCards() {
        Match(Characters.Shield, new[] { 10, 7, -1 }, Characters.Swordsman);
        Approach(1.2f);
        Host(0.05f, me.characterCenter, KeyCode.E);
        Run(0.1f);
        Assert.Equal(1.25f, me.damageScaleModifier, 3);
        int points = me.state.ultimatePoints;
        // Bob swings into the shield, which absorbs the hit: health stays full, while the break
        // pays ultimate points and gives the card's speed-up.
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Bob("", 0.6f);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        Assert.Null(me.FindBuff<B_Shield_Shield>());
        Assert.InRange(me.state.ultimatePoints, points + 5, points + 7);
        Assert.Equal(1.4f, me.movementVelScale, 3);
        // A forced removal takes off only the bonus.
        me.DealDamage(999, GenericKillers.Killers.Trap);
        Run(10f);
        Assert.False(me.isDead);
        Assert.Equal(1f, me.damageScaleModifier, 3);
        // A fresh shield is still up at 1.8 s and gone by 2.3 s, which brackets its 2 s life.
        Host(0.05f, me.characterCenter, KeyCode.E);
        Run(1.8f);
        Assert.NotNull(me.FindBuff<B_Shield_Shield>());
        Run(0.5f);
        Assert.Null(me.FindBuff<B_Shield_Shield>());
        NoFaults();
    }

    // Mouse 1 throws; while the shield flies the key explodes it.
    void ThrowAndExplodeOnBob() {
        Approach(4f);
        Host(0.05f, his.characterCenter, KeyCode.Mouse1);
        // The projectile appears a few frames after the press, so up to 60 frames are allowed;
        // meanwhile slot 1 turns into the explode skill.
        for (int i = 0; i < 60 && shield.shieldProjectile == null; i++) Engine.Frame();
        Assert.IsType<S_SHIELD_Explode>(Slot(1));
        // Waits until the flying shield is within 0.3 of Bob, so the second press explodes it on
        // him.
        for (int i = 0; i < 60 && Vector2.Distance(shield.shieldProjectile.transform.position, his.characterCenter) > 0.3f; i++) Engine.Frame();
        Host(0.05f, his.characterCenter, KeyCode.Mouse1);
    }

    [Fact]
    public void TheThrownShieldsExplosionStunsAndHurtsAnEnemyAndBringsTheShieldThere() {
        Match(Characters.Shield, none, Characters.Swordsman);
        int points = me.state.ultimatePoints;
        ThrowAndExplodeOnBob();
        Assert.Equal(his.maxHealth - 6, his.healthRemaining);
        Assert.NotNull(his.FindBuff<B_SHIELD_ExplosionStun>());
        Assert.True(his.isStunned);
        Assert.InRange(me.state.ultimatePoints, points + 2, points + 4);
        // The explosion brings the SHIELD to the blast point next to Bob, and slot 1 switches to
        // its ally-shield form, in cooldown.
        Assert.True(Vector2.Distance(me.characterCenter, his.characterCenter) < 1);
        Assert.IsType<S_SHIELD_GiveAllyShield>(Slot(1));
        Assert.True(Slot(1).isInCooldown);
        // By 1.6 s later the stun has ended and a slow remains.
        Run(1.6f);
        Assert.NotNull(his.FindBuff<B_ShieldProjectileSlow>());
        Assert.False(his.isStunned);
        NoFaults();
    }

    [Fact]
    public void TheThrownShieldsExplosionShieldsAnAlly() {
        // Bob is the host's ally here, so the same explosion shields him and neither hurts nor
        // stuns him.
        Match(2, Characters.Shield, none, Characters.Swordsman);
        ThrowAndExplodeOnBob();
        Assert.Equal(his.maxHealth, his.healthRemaining);
        Assert.NotNull(his.FindBuff<B_Shield_Shield>());
        Assert.Null(his.FindBuff<B_SHIELD_ExplosionStun>());
        NoFaults();
    }

    // With the card each tick is 6 to enemies and 1 to the SHIELD; 5 s of energy, refilled over
    // 7 s after 1 s.
    [Fact]
    public void ImmolateBurnsNearbyEnemiesUntilItsEnergyRunsOutThenRefills() {
        Match(Characters.Shield, new[] { 12, -1, -1 }, Characters.Swordsman);
        Approach(1.5f);
        var immolate = Skill<S_Shield_ToggleImmolate>(me);
        Host(0.05f, me.characterCenter, KeyCode.LeftShift);
        Run(1f);
        Assert.NotNull(me.FindBuff<B_Shield_Immolate>());
        // After 1 s two ticks have landed: 2 x 6 on Bob and 2 x 1 on the SHIELD. A fifth of the 5
        // s energy is spent, leaving about 0.8.
        Assert.Equal(his.maxHealth - 12, his.healthRemaining);
        Assert.Equal(me.maxHealth - 2, me.healthRemaining);
        Assert.InRange(immolate.energy, 0.75f, 0.8f);
        Run(4.1f);
        Assert.Null(me.FindBuff<B_Shield_Immolate>());
        Assert.Equal(0f, immolate.energy);
        // Energy stays empty through the 1 s delay, then the 7 s refill brings it back to full by
        // the next check.
        Run(0.7f);
        Assert.Equal(0f, immolate.energy);
        Run(7.5f);
        Assert.Equal(1f, immolate.energy);
        NoFaults();
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(9)]
    public void ABlockRefillsImmolateEnergyOrWithTheCardShieldsAgain(int card) {
        Match(Characters.Shield, new[] { card, -1, -1 }, Characters.Swordsman);
        Approach(1.2f);
        var immolate = Skill<S_Shield_ToggleImmolate>(me);
        Host(0.05f, me.characterCenter, KeyCode.LeftShift);
        Run(0.6f);
        // The second press switches immolate off, so the energy spent in those 0.6 s is what the
        // block can refill.
        Host(0.05f, me.characterCenter, KeyCode.LeftShift);
        Assert.Null(me.FindBuff<B_Shield_Immolate>());
        Host(0.05f, me.characterCenter, KeyCode.Q);
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Bob("", 0.6f);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        // Without the card the block refills energy to 1; with the card it shields the SHIELD
        // instead.
        Assert.Equal(card < 0, immolate.energy == 1);
        Assert.Equal(card > 0, me.FindBuff<B_Shield_Shield>() != null);
        Assert.Contains(Skill<S_Shield_Block>(me).blockAnimator.firedTriggers, t => t.StartsWith("Hit"));
        NoFaults();
    }

    // The thrusters card: a fifth faster for a tenth of the health (120).
    [Fact]
    public void TheThrustersCardTradesATenthOfTheHealthForSpeed() {
        Match(Characters.Shield, new[] { 11, -1, -1 }, Characters.Swordsman);
        // 120 less a tenth is 108, and 4.5 raised by a fifth gives the expected speed.
        Assert.Equal((108, 108), (me.maxHealth, me.healthRemaining));
        Assert.Equal(4.5f * 1.2f, me.movementVel, 3);
        NoFaults();
    }

    // The overdrive speed is read after the loadout cards are applied.
    [Theory]
    [InlineData(-1, 4.5f * 1.4f)]
    [InlineData(13, 4.5f * 1.8f)]
    public void OverdriveSpeedsUpForEightSecondsAndEndsInASlowOrWithTheCardAStun(int card, float speed) {
        Match(Characters.Shield, new[] { card, -1, -1 }, Characters.Swordsman);
        Approach(1.2f);
        // Throwing at empty space ten units ahead puts slot 1 in cooldown, which the overdrive is
        // then expected to clear.
        Host(0.05f, me.characterCenter + new Vector2(10 * Side, 0), KeyCode.Mouse1);
        Run(1.5f);
        Assert.True(Slot(1).isInCooldown);
        me.AddUltimatePoints(500);
        Host(0.05f, me.characterCenter, KeyCode.R);
        Run(0.8f);
        Assert.True(shield.overdriveActivated);
        // The base 4.5 scaled by 1.4, or by 1.8 with the card.
        Assert.Equal(speed, me.movementVel, 3);
        Assert.False(Slot(1).isInCooldown);
        Approach(1.2f);
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.3f);
        // During the overdrive the basic hit does 7 instead of 6.
        Assert.Equal(his.maxHealth - 7, his.healthRemaining);
        // The overdrive is still on after a further 7 s and off 0.7 s later, with speed back to
        // the base 4.5.
        Run(7f);
        Assert.True(shield.overdriveActivated);
        Run(0.7f);
        Assert.False(shield.overdriveActivated);
        Assert.Equal(4.5f, me.movementVel, 3);
        // Without the card the ending applies the slow; with it, a stun.
        Assert.Equal(card < 0, me.FindBuff<B_Shield_OverdriveEndSlow>() != null);
        Assert.Equal(card > 0, me.isStunned);
        NoFaults();
    }
}
