/*
 * Runs the Assassin's kit in hosted duels against Bob's Swordsman, plus one case with Bob as the
 * Assassin: the basic hit, wraith form, the shadow mark and switch, invisibility and its damage
 * buff, and the ultimate. The tests drive keys, mouse and Bob's commands, advance time, then check
 * health, buffs, untouchability, cooldowns and which skill slot 2 holds. Each ends with NoFaults.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Characters = TeleportBrawlData.CharactersData.Characters;

// The host plays the Assassin (slots: mouse 0 basic, mouse 1 wraith form, Shift mark/switch, Q
// block, E invisibility, R ultimate) against Bob.
public class AssassinTests : DuelTest {
    static readonly int[] none = { -1, -1, -1 };

    [Fact]
    public void TheBasicAttackDamagesKnocksBackGivesPointsAndHealsWithTheCard() {
        Match(Characters.Assassin, new[] { 15, -1, -1 }, Characters.Swordsman);
        Approach(1.2f);
        // Ten trap damage first so the card's heal of 2 can show; the hit must take 15 from Bob,
        // give 6 to 8 points and push him over a unit further away.
        me.DealDamage(10, GenericKillers.Killers.Trap);
        int hp = me.healthRemaining, points = me.state.ultimatePoints;
        float gap = Mathf.Abs(his.transform.position.x - me.transform.position.x);
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.6f);
        Assert.Equal(his.maxHealth - 15, his.healthRemaining);
        Assert.Equal(hp + 2, me.healthRemaining);
        Assert.InRange(me.state.ultimatePoints, points + 6, points + 8);
        Assert.True(Mathf.Abs(his.transform.position.x - me.transform.position.x) > gap + 1);
        NoFaults();
    }

    [Fact]
    public void WraithFormFliesTowardTheCursorUntouchableThroughTerrainAndSlowsWithTheCard() {
        Match(Characters.Assassin, new[] { 19, -1, -1 }, Characters.Swordsman);
        Approach(4f);
        int side = Side;
        // A point 3 units above Bob and 2 to one side of him, turned into the mouse position once;
        // the pointer then stays put.
        Vector2 start = me.transform.position, aim = his.characterCenter + new Vector2(-2 * Side, 3);
        Engine.mousePosition = Camera.main.WorldToScreenPoint(aim);
        Engine.Press(KeyCode.Mouse1);
        Run(0.5f);
        Assert.True(me.isUntouchable);
        // The collision mask is cut down to the map's uncrossable layer, which is how passing
        // through other terrain is checked.
        Assert.Equal(MapInfo.singleton.GetUncrossableLayer(me), (int)me.characterController.layerCollisionMask);
        // The camera follows, so the point under the still pointer moves on ahead.
        Run(0.5f);
        // After a second it must be over 4 units on toward Bob (side times the x change) and over
        // 1 unit higher, with Bob slowed to 0.7 by the card.
        Assert.True(side * (start.x - me.transform.position.x) > 4 && me.transform.position.y > start.y + 1);
        Assert.NotNull(his.FindBuff<B_Assassin_WraithFormSlow>());
        Assert.Equal(0.7f, his.movementVelScale, 3);
        Engine.Release(KeyCode.Mouse1);
        Run(0.4f);
        Assert.Null(me.skillBeingCast);
        Assert.False(me.isUntouchable);
        Assert.True(Skill<S_WraithForm>(me).isInCooldown);
        NoFaults();
    }

    // A wraith form let go at its fifth frame, and a shadow switch cut short by a stun, leave
    // both players touchable.
    [Fact]
    public void ACanceledWraithFormOrShadowSwitchLeavesEveryoneTouchable() {
        Match(Characters.Assassin, none, Characters.Swordsman);
        Approach(3f);
        Engine.mousePosition = Camera.main.WorldToScreenPoint(me.characterCenter + new Vector2(0, 5));
        Engine.Press(KeyCode.Mouse1);
        // Six frames with the button down before release; the cast must end and take
        // untouchability with it.
        for (int i = 0; i < 6; i++) Engine.Frame();
        Engine.Release(KeyCode.Mouse1);
        Run(0.3f);
        Assert.Null(me.skillBeingCast);
        Assert.False(me.isUntouchable);

        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        Run(0.5f);
        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        Run(0.2f);
        // Mid-switch both are untouchable and Bob stunned; one stun on the Assassin must undo all
        // of it within a frame and drop the mark.
        Assert.True(me.isUntouchable && his.isUntouchable && his.isStunned);
        me.AddBuff<B_BlockedStun>(his);
        Engine.Frame();
        Assert.Null(me.skillBeingCast);
        Assert.False(me.isUntouchable || his.isUntouchable || his.isStunned);
        Assert.Null(his.FindBuff<B_Assassin_ShadowMark>());
        NoFaults();
    }

    [Fact]
    public void AShadowMarkHurtsTheTargetAndTheSwitchTeleportsBehindItStunsThenSlowsIt() {
        Match(Characters.Assassin, none, Characters.Swordsman);
        Approach(3f);
        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        Run(0.5f);
        Assert.NotNull(his.FindBuff<B_Assassin_ShadowMark>());
        Assert.IsType<S_Assassin_ShadowSwitch>(Slot(2));
        int hp = his.healthRemaining, points = me.state.ultimatePoints;
        // 1.05 s more: the mark ticks 2 damage and 1 to 3 points.
        Run(1.05f);
        Assert.Equal(hp - 2, his.healthRemaining);
        Assert.InRange(me.state.ultimatePoints, points + 1, points + 3);

        // Bob walks toward the host to set his facing, which decides the side of him the Assassin
        // lands on.
        Bob("MovementX=" + Side);
        bool right = his.state.facingRight;
        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        Assert.NotNull(his.FindBuff<B_Assassin_ShadowMarkStun>());
        Assert.True(his.isStunned && !his.spriteRenderer.enabled);
        Run(0.6f);
        // Landing is 2 units behind Bob: facing right puts the Assassin at his x - 2, facing left
        // at x + 2, and she takes Bob's facing.
        Assert.Equal(his.transform.position.x + (right ? -2 : 2), me.transform.position.x, 2);
        Assert.Equal(right, me.state.facingRight);
        // Half a second on, the stun gives way to the switch's slow and slot 2 holds the mark
        // again.
        Run(0.5f);
        Assert.False(his.isStunned);
        Assert.NotNull(his.FindBuff<B_Assassin_ShadowSwitchSlow>());
        Assert.Null(his.FindBuff<B_Assassin_ShadowMark>());
        Assert.IsType<S_Assassin_ShadowMark>(Slot(2));
        Assert.False(me.isUntouchable);
        NoFaults();
    }

    // With the charges card the slot keeps the mark and a mark lasts 6 s.
    [Fact]
    public void WithTheChargesCardTheSlotKeepsTheMarkWhichLastsASecondLonger() {
        Match(Characters.Assassin, new[] { 18, -1, -1 }, Characters.Swordsman);
        Approach(3f);
        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        Run(0.5f);
        Assert.IsType<S_Assassin_ShadowMark>(Slot(2));
        // The mark must still be on 5.8 s after the cast (0.5 + 5.3) and gone by 6.8 s.
        Run(5.3f);
        Assert.NotNull(his.FindBuff<B_Assassin_ShadowMark>());
        Run(1f);
        Assert.Null(his.FindBuff<B_Assassin_ShadowMark>());
        NoFaults();
    }

    [Fact]
    public void ABlockedHitResetsTheShadowMarkCooldown() {
        Match(Characters.Assassin, none, Characters.Swordsman);
        Approach(1.2f);
        // Aimed 20 units below Bob; the test needs only the cooldown to start.
        Host(0.05f, his.characterCenter - new Vector2(0, 20), KeyCode.LeftShift);
        Run(0.4f);
        Assert.True(Skill<S_Assassin_ShadowMark>(me).isInCooldown);
        Host(0.05f, his.characterCenter, KeyCode.Q);
        // Bob's hit lands on the block: no health lost and the mark's cooldown cleared.
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Bob("", 0.6f);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        Assert.False(Skill<S_Assassin_ShadowMark>(me).isInCooldown);
        NoFaults();
    }

    // A key ends it at once and the timer after 6 s, each leaving the damage buff that the next
    // basic attack, its 4 s or a death end; with the card a kill makes it ready again.
    [Fact]
    public void InvisibilityEndsByKeyOrTimerLeavingADamageBuffAndAKillMakesItReadyWithTheCard() {
        Match(Characters.Assassin, new[] { 16, -1, -1 }, Characters.Swordsman);
        Approach(1.2f);
        Host(0.05f, his.characterCenter, KeyCode.E);
        Assert.NotNull(me.FindBuff<B_Assassin_Invisible>());
        Assert.True(me.isUntargetable);
        Assert.Equal(0.5f, me.spriteRenderer.color.a);
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.5f);
        // The attack press ends invisibility without hurting Bob and leaves a damage scale of 2.2.
        Assert.Equal(his.maxHealth, his.healthRemaining);
        Assert.Null(me.FindBuff<B_Assassin_Invisible>());
        Assert.False(me.isUntargetable);
        Assert.Equal(2.2f, me.damageScaleModifier, 3);
        Run(0.6f);
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.6f);
        // The buffed basic attack: 15 × 2.2 = 33, after which the buff is spent and the scale back
        // to 1.
        Assert.Equal(his.maxHealth - 33, his.healthRemaining);
        Assert.Null(me.FindBuff<B_InvisDmgBuff>());
        Assert.Equal(1f, me.damageScaleModifier, 3);

        Assert.True(Skill<S_Assassin_Invisible>(me).isInCooldown);
        // Bob is left at 1 health so the next basic attack kills him, which with card 16 must
        // clear the invisibility cooldown.
        his.DealDamage(his.healthRemaining - 1, GenericKillers.Killers.Trap);
        Approach(1.2f);
        Run(1f);
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.6f);
        Assert.True(his.isDead);
        Assert.False(Skill<S_Assassin_Invisible>(me).isInCooldown);
        Run(1.5f);
        Host(0.05f, me.characterCenter, KeyCode.E);
        // Still invisible at 5.8 s, gone by 6.6 s, with the damage buff left behind.
        Run(5.8f);
        Assert.NotNull(me.FindBuff<B_Assassin_Invisible>());
        Run(0.8f);
        Assert.Null(me.FindBuff<B_Assassin_Invisible>());
        Assert.NotNull(me.FindBuff<B_InvisDmgBuff>());
        // A forced removal takes the bonus off once.
        me.DealDamage(999, GenericKillers.Killers.Trap);
        // Ten seconds covers the respawn; the scale must come back to exactly 1.
        Run(10f);
        Assert.False(me.isDead);
        Assert.Equal(1f, me.damageScaleModifier, 3);
        NoFaults();
    }

    // On the host an invisible remote enemy is nearly transparent and nameless; his own client
    // ends it (the exit skill, id 6, forced when its timer runs out).
    [Fact]
    public void AnInvisibleEnemyIsAlmostUnseenNamelessAndUntargetableUntilHisClientExits() {
        Match(Characters.Swordsman, none, Characters.Assassin);
        Bob("SkillInputID=4 SkillInputType=1");
        Bob("", 0.2f);
        // To the host Bob is at 0.05 opacity, against the 0.5 the Assassin sees on herself.
        Assert.Equal(0.05f, his.spriteRenderer.color.a, 3);
        Assert.True(his.localHidePlayerNameHUD && his.isUntargetable);
        // Past the 6 s timer the host still shows him invisible.
        Run(7f);
        Assert.NotNull(his.FindBuff<B_Assassin_Invisible>());
        Bob("SkillInputID=6 SkillInputType=6");
        Bob("", 0.6f);
        Assert.Null(his.FindBuff<B_Assassin_Invisible>());
        Assert.Equal(1f, his.spriteRenderer.color.a);
        Assert.False(his.localHidePlayerNameHUD || his.isUntargetable);
        Assert.NotNull(his.FindBuff<B_InvisDmgBuff>());
        NoFaults();
    }

    // With the card the exit takes no frames and the buff is +0.8; a stun ends invisibility.
    [Fact]
    public void WithTheCardTheExitIsInstantAndWeakerAndAStunEndsInvisibility() {
        Match(Characters.Assassin, new[] { 17, -1, -1 }, Characters.Swordsman);
        Host(0.05f, me.characterCenter, KeyCode.E);
        // Q straight after E must leave no skill casting and a scale of 1.8.
        Host(0.05f, me.characterCenter, KeyCode.Q);
        Assert.Null(me.skillBeingCast);
        Assert.Equal(1.8f, me.damageScaleModifier, 3);
        Skill<S_Assassin_Invisible>(me).RessetSkill();
        Run(1f);
        Host(0.05f, me.characterCenter, KeyCode.E);
        Assert.NotNull(me.FindBuff<B_Assassin_Invisible>());
        me.AddBuff<B_BlockedStun>(his);
        Engine.Frame();
        Assert.Null(me.FindBuff<B_Assassin_Invisible>());
        Assert.False(me.isUntargetable);
        NoFaults();
    }

    [Fact]
    public void TheUltimateMarksEveryTouchableEnemyAndStopsChargingForSevenSeconds() {
        Match(Characters.Assassin, none, Characters.Swordsman);
        me.AddUltimatePoints(500);
        Host(0.05f, me.characterCenter, KeyCode.R);
        Run(1f);
        Assert.NotNull(his.FindBuff<B_Assassin_UltShadowMark>());
        Assert.True(Skill<S_Assassin_ShadowMark>(me).isInCooldown);
        Assert.IsType<S_Assassin_ShadowSwitch>(Slot(2));
        // Points added during the ultimate must not stick: the meter stays at 0, and by 7 s the
        // mark is gone, having cost Bob 12 health.
        me.AddUltimatePoints(50);
        Run(5.5f);
        Assert.Equal(0, me.state.ultimatePoints);
        Run(1.5f);
        Assert.Null(his.FindBuff<B_Assassin_UltShadowMark>());
        Assert.Equal(his.maxHealth - 12, his.healthRemaining);
        me.AddUltimatePoints(500);
        // An untouchable Bob gets no mark, though the cast still empties the meter.
        his.isUntouchable = true;
        Host(0.05f, me.characterCenter, KeyCode.R);
        Run(1f);
        Assert.Equal(0, me.state.ultimatePoints);
        Assert.Null(his.FindBuff<B_Assassin_UltShadowMark>());
        NoFaults();
    }
}
