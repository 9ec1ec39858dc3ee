/*
 * Exercises the Swordsman's skills in a duel: each test sets up the match with Match, drives the
 * host's input with Host, advances time with Run, then checks health, ultimate points, buffs,
 * cooldowns and the event names collected in heard. The cards passed to Match switch between a
 * skill's plain and modified behaviour, so several tests run once without a card (-1) and once
 * with one. The tests share the me, his, heard and aim members of DuelTest, and each ends with
 * NoFaults.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Characters = TeleportBrawlData.CharactersData.Characters;

// The host plays the Swordsman against Bob's Assassin, who stands to his right.
public class SwordsmanTests : DuelTest {
    static readonly Vector2 right = new Vector2(1, 0);

    [Fact]
    public void TheBasicAttackSwingsByInputAndGroundAndItsHitHurtsPushesAndConfirms() {
        Match(Characters.Swordsman, null, Characters.Assassin);
        Approach(1.2f);
        int hp = his.healthRemaining, points = me.state.ultimatePoints;
        float x = his.transform.position.x;
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.3f);
        // The basic attack deals 9; the kill check below relies on this number.
        Assert.Equal(hp - 9, his.healthRemaining);
        Assert.InRange(me.state.ultimatePoints, points + 4, points + 5);
        // The hit pushes the Assassin more than one unit to the right.
        Assert.True(his.transform.position.x > x + 1);
        Assert.Equal(new[] { "LandedAttack", "ConfirmHit" }, heard);

        // Up with W, in the air, in the air with S; a blow that kills confirms the kill.
        Run(1f);
        heard.Clear();
        Host(0.05f, me.characterCenter + right, KeyCode.Mouse0, KeyCode.W);
        // Attacking with W lifts the Swordsman at once, so upward velocity is already positive
        // straight after the press.
        Assert.True(me.characterController.velY > 0);
        Run(1.5f);
        // Jumping before the attack makes it an air attack; the next jump, with S, turns it into
        // the down attack.
        Host(0.05f, me.characterCenter, KeyCode.Space);
        Host(0.05f, me.characterCenter + right, KeyCode.Mouse0);
        Run(1.5f);
        Host(0.05f, me.characterCenter, KeyCode.Space);
        Host(0.05f, me.characterCenter + right, KeyCode.Mouse0, KeyCode.S);
        Run(1.5f);
        // Only names ending in Attack are compared, so confirm events from any hits do not change
        // the sequence.
        Assert.Equal(new[] { "UpAttack", "AirAttack", "DownAttack" }, heard.Where(h => h.EndsWith("Attack")));
        Approach(1.2f);
        // A trap leaves him 5 health, below the basic attack's 9, so the next swing kills and the
        // last event is the kill confirm.
        his.DealDamage(his.healthRemaining - 5, GenericKillers.Killers.Trap);
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.3f);
        Assert.True(his.isDead);
        Assert.Equal("ConfirmKill", heard.Last());
        NoFaults();
    }

    [Fact]
    public void TheTeleportBlinksUntouchableUpToItsRangeStopsAtWallsAndHasTwoCharges() {
        Match(Characters.Swordsman, null, Characters.Assassin);
        var teleport = me.FindSkill<S_Teleport>();
        Vector2 from = me.characterCenter;
        Host(0.05f, from + 20 * right, KeyCode.Mouse1);
        Run(0.3f);
        // For the first 0.3 s of the blink the Swordsman is untouchable and has not moved yet.
        Assert.True(me.isUntouchable);
        Assert.Equal(from, me.characterCenter);
        Run(0.5f);
        // Aimed 20 units away, the blink still travels only its range of 9.
        Assert.Equal(from.x + 9, me.characterCenter.x, 2);
        Assert.False(me.isUntouchable);
        Assert.Contains("Teleport", heard);
        // Exactly one Teleport effect exists after the first blink.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DelayedEffectDestory>(), e => e.name == "Teleport(Clone)");
        Host(0.05f, from + 30 * right, KeyCode.Mouse1);
        Run(0.8f);
        // Aimed at 30, he stops with his collider's right edge at x = 20, so his center sits half
        // a collider width short of it.
        Assert.Equal(20 - me.characterCollider.bounds.extents.x, me.characterCenter.x, 2);
        // Two blinks have used both charges.
        Assert.True(teleport.isInCooldown && teleport.chargesLeft == 0);

        // Spent: the key does nothing until a charge comes back 5 seconds after the first use.
        Host(0.05f, from, KeyCode.Mouse1);
        // With no charge left, the key starts no skill.
        Assert.Null(me.skillBeingCast);
        // Counting from the first press, 0.05+0.3+0.5+0.05+0.8+0.05+3.5 = 5.25 s have passed, just
        // past the 5 s recharge, so one charge is back.
        Run(3.5f);
        Assert.True(!teleport.isInCooldown && teleport.chargesLeft == 1);

        // A stun cuts the blink short and the Swordsman can be hit again.
        Vector2 at = me.characterCenter;
        Host(0.05f, from, KeyCode.Mouse1);
        Run(0.1f);
        // The stun comes 0.1 s into the blink, so he stays where he was and loses the untouchable
        // state.
        me.AddBuff<B_BlockedStun>(his);
        Run(0.8f);
        Assert.Equal(at, me.characterCenter);
        Assert.False(me.isUntouchable);
        NoFaults();
    }

    [Theory]
    [InlineData(-1, 8)]
    [InlineData(3, 7)]
    public void TheDashGoesThroughInvulnerableHurtsWhatItCrossesAndAHitCutsTheCooldown(int card, int damage) {
        Match(Characters.Swordsman, new[] { card }, Characters.Assassin);
        var dash = me.FindSkill<S_Vortex>();
        Host(0.05f, his.characterCenter, KeyCode.D);
        int hp = his.healthRemaining, points = me.state.ultimatePoints;
        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        // Invulnerability starts with the dash press itself.
        Assert.True(me.isInvulnerable);
        Run(0.5f);
        Assert.False(me.isInvulnerable);
        // He ends more than one unit past the Assassin, so the dash went through him.
        Assert.True(me.transform.position.x > his.transform.position.x + 1);
        // Card 3 lowers the damage from 8 to 7 and adds a stun to the target.
        Assert.Equal(hp - damage, his.healthRemaining);
        Assert.InRange(me.state.ultimatePoints, points + 3, points + 4);
        Assert.Equal(card == 3, his.FindBuff<B_BlockedStun>() != null);
        Assert.Equal(new[] { "Dash", "ConfirmHit" }, heard);
        // A hit cuts the cooldown: it is still running about 3.05 s after the press and is over by
        // about 3.35 s.
        Run(2.5f);
        Assert.True(dash.isInCooldown);
        Run(0.3f);
        Assert.False(dash.isInCooldown);

        // A dash that crosses nobody keeps its whole cooldown.
        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        // Without a hit it is still running at 8.55 s and over by 9.05 s.
        Run(8.5f);
        Assert.True(dash.isInCooldown);
        Run(0.5f);
        Assert.False(dash.isInCooldown);
        NoFaults();
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(2)]
    public void ABlockedHitStunsTheAttackerOrWithTheCardStrengthensTheBlocker(int card) {
        Match(Characters.Swordsman, new[] { card }, Characters.Assassin);
        Approach(1.2f);
        // Bob attacks while the host holds Q, so the blow lands on the block and the host keeps
        // full health.
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Host(0.05f, his.characterCenter, KeyCode.Q);
        Run(0.3f);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        Assert.Equal(card != 2, his.FindBuff<B_BlockedStun>() != null);
        Assert.Equal(card == 2, me.FindBuff<B_SwordsmanDmgBuff>() != null);
        // Card 2 swaps the attacker's stun for a damage scale of 1.25 on the blocker.
        Assert.Equal(card == 2 ? 1.25f : 1f, me.damageScaleModifier);
        Animator effect = me.FindSkill<S_Swordsman_Block>().blockAnimator;
        Assert.Same(me.transform, effect.transform.parent);
        // The block effect is parented to the Swordsman and fires HitRight because the blow came
        // from his right.
        Assert.Contains("HitRight", effect.firedTriggers);
        Assert.Equal("Blocked", heard.Last());

        // Death takes the damage buff off once.
        me.DealDamage(his, 999, false);
        Run(0.1f);
        Assert.Equal(1f, me.damageScaleModifier);
        NoFaults();
    }

    [Theory]
    [InlineData(-1, 60)]
    [InlineData(6, 42)]
    public void TheUltimateAimsThenSlashesThroughTheTargetInvulnerableAndTheCardGrowsItsDamage(int card, int damage) {
        Match(Characters.Swordsman, new[] { card }, Characters.Assassin);
        // A fixed 200 health gives a known base for counting the ultimate's total damage.
        his.maxHealth = his.state.HealthRemaining = 200;
        me.AddUltimatePoints(me.ultimateMaxPoints);
        Run(0.1f);
        Host(0.05f, his.characterCenter, KeyCode.R);
        // Set after the press, so from here the aim follows the target's center for the rest of
        // the cast.
        aim = () => his.characterCenter;
        Assert.IsType<S_Swordsman_Ultimate>(me.skillBeingCast);
        // While aiming he is invulnerable and gains no ultimate points.
        Assert.True(me.isInvulnerable && me.dontChargeUlt);
        Assert.True(me.GetComponent<C_Swordsman>().chargeAnim.GetBool("Ultimate"));
        Run(0.7f);
        // At 0.7 s the ultimate is still aiming and has dealt no damage.
        Assert.Equal(200, his.healthRemaining);
        Run(4.2f);
        Assert.Null(me.skillBeingCast);
        // Without a card it deals 60; with card 6 it deals 42, and the cancel test below sees
        // strikes of 12 then 14, so 42 - 26 leaves 16 for a third.
        Assert.Equal(200 - damage, his.healthRemaining);
        Assert.False(me.isInvulnerable || me.dontChargeUlt);
        Assert.Equal(card == 6 ? 3 : 5, heard.Count(h => h.StartsWith("Ultimate")));
        NoFaults();
    }

    // A stun cuts the card's ultimate after two strikes; the next cast starts again from 12.
    [Fact]
    public void ACanceledUltimateDropsTheCardsDamageGrowth() {
        Match(Characters.Swordsman, new[] { 6 }, Characters.Assassin);
        his.maxHealth = his.state.HealthRemaining = 200;
        // Running the cast twice checks that the second one starts again at 12 and then 14, not
        // where the canceled cast left off.
        for (int cast = 0; cast < 2; cast++) {
            me.AddUltimatePoints(me.ultimateMaxPoints);
            Run(0.1f);
            int hp = his.healthRemaining;
            Host(0.05f, his.characterCenter, KeyCode.R);
            aim = () => his.characterCenter;
            Run(1.3f);
            Assert.Equal(hp - 12, his.healthRemaining);
            Run(0.8f);
            Assert.Equal(hp - 26, his.healthRemaining);
            // The stun lands after two strikes (12 + 14 = 26) and ends the cast within a second.
            me.AddBuff<B_BlockedStun>(his);
            Run(1f);
            Assert.Null(me.skillBeingCast);
        }
        NoFaults();
    }

    [Fact]
    public void TheDoubleJumpAndTheSpawnShowTheirEffects() {
        Match(Characters.Swordsman, null, Characters.Assassin);
        Host(0.05f, me.characterCenter, KeyCode.Space);
        Run(0.2f);
        // The first jump is from the ground and shows no effect; only the second, in the air, adds
        // DoubleJump as his child.
        Assert.Null(me.transform.Find("DoubleJump(Clone)"));
        Host(0.05f, me.characterCenter, KeyCode.Space);
        Assert.NotNull(me.transform.Find("DoubleJump(Clone)"));
        me.DealDamage(his, 999, false);
        // Steps frame by frame at 60 per second, for at most 1200 frames (20 s), until he
        // respawns.
        for (int i = 0; i < 1200 && me.isDead; i++) Run(1f / 60);
        // Respawning leaves a TeleportDown effect in the scene.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<DelayedEffectDestory>(), e => e.name == "TeleportDown(Clone)");
        NoFaults();
    }
}
