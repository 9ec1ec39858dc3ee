using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Characters = TeleportBrawlData.CharactersData.Characters;

// The Sniper's skills by their keys (LMB beam, RMB eagle vision, Shift gravity blast,
// Q block, double jump flight, R ultimate).
public class SniperTests : DuelTest {
    static readonly Vector2 Right = new Vector2(2, 0);
    S_Sniper_BasicAttack Beam { get { return me.GetComponent<S_Sniper_BasicAttack>(); } }
    int Rings { get { return ((C_Sniper)me).ringAnims.Count(r => r.gameObject.activeSelf); } }

    // Beams dragged from Bob to his right, one after the other.
    void Shoot(int shots) {
        for (int i = 0; i < shots; i++) {
            HostAims(KeyCode.Mouse0, 0.2f, his.characterCenter, his.characterCenter + Right);
            Run(0.8f);
        }
    }

    // A drag from a point fires a four-unit beam from there along the drag. Each shot spends one of
    // three charges and restarts the 3 s refill, which brings all of them back at once.
    [Fact]
    public void TheBeamHitsAlongItsDragAndItsThreeChargesComeBackTogether() {
        Match(Characters.Sniper, Characters.Swordsman);
        Approach(6f);
        int points = me.state.ultimatePoints;
        float x = his.transform.position.x;
        HostAims(KeyCode.Mouse0, 0.2f, his.characterCenter - 1.5f * Right, his.characterCenter + Right);
        Run(0.8f);
        Assert.Equal(his.maxHealth - 15, his.healthRemaining);
        Assert.InRange(his.transform.position.x - x, 0.6f, 0.75f);
        Assert.Equal(points + 4, me.state.ultimatePoints);
        Assert.Equal((2, 2, 2), (Beam.chargesLeft, me.state.ExtraState, Rings));
        // A drag shorter than a unit fires nothing.
        HostAims(KeyCode.Mouse0, 0.2f, his.characterCenter, his.characterCenter + Right / 4);
        Run(0.5f);
        Assert.Equal(2, Beam.chargesLeft);
        Shoot(2);
        Assert.Equal((0, 0, true), (Beam.chargesLeft, Rings, Beam.isInCooldown));
        Shoot(1);
        Assert.Equal(his.maxHealth - 45, his.healthRemaining);
        Run(0.9f);
        Assert.Equal(0, Beam.chargesLeft);
        Run(0.3f);
        Assert.Equal((3, 3, false), (Beam.chargesLeft, Rings, Beam.isInCooldown));
        NoFaults();
    }

    // The beam goes along the drag to its end: dragged left from Bob it knocks him left.
    [Fact]
    public void TheBeamDraggedLeftKnocksItsTargetLeft() {
        Match(Characters.Sniper, Characters.Swordsman);
        Approach(6f);
        float x = his.transform.position.x;
        HostAims(KeyCode.Mouse0, 0.2f, his.characterCenter, his.characterCenter - Right);
        Run(0.8f);
        Assert.Equal(his.maxHealth - 15, his.healthRemaining);
        Assert.InRange(x - his.transform.position.x, 0.6f, 0.75f);
        NoFaults();
    }

    // Concentrated Beam +15 %, Astral Transfer -10 % and a speed-up on a hit: 15 x 1.05 = 16.
    [Fact]
    public void TheBeamCardsScaleItsDamageAndTheSpeedCardHastensTheSniperOnAHit() {
        Match(Characters.Sniper, Characters.Swordsman, 28, 29);
        Approach(6f);
        HostAims(KeyCode.Mouse0, 0.2f, his.characterCenter, his.characterCenter + Right);
        Run(0.8f);
        Assert.Equal(his.maxHealth - 16, his.healthRemaining);
        Assert.NotNull(me.FindBuff<B_Sniper_HitSpeed>());
        Assert.Equal(1.3f, me.movementVelScale, 3);
        Run(2f);
        Assert.Equal(1f, me.movementVelScale, 3);
        NoFaults();
    }

    // In a team mode the beam is refused from inside the own spawn area and into the enemy one.
    [Fact]
    public void TheBeamIsRefusedFromTheOwnAndIntoTheEnemySpawnAreaInTeamModes() {
        Match(2, Characters.Sniper, Characters.Swordsman);
        var areas = MapInfo.singleton.teamSpawnAreas;
        Vector2 open = new Vector2(0, 1), enemy = areas[me.enemyTeam].transform.position;
        Assert.True(me.isInsideSpawnArea);
        HostAims(KeyCode.Mouse0, 0.2f, open, open + Right);
        Assert.Equal(3, Beam.chargesLeft);
        me.transform.position = new Vector2(0, 0);
        Run(0.2f);
        HostAims(KeyCode.Mouse0, 0.2f, enemy, enemy + Right);
        HostAims(KeyCode.Mouse0, 0.2f, open, enemy);
        Assert.Equal(3, Beam.chargesLeft);
        HostAims(KeyCode.Mouse0, 0.2f, open, open + Right);
        Assert.Equal(2, Beam.chargesLeft);
        NoFaults();
    }

    [Fact]
    public void EagleVisionWidensTheViewAndShowsInsideBuildingsForFourSeconds() {
        Match(Characters.Sniper, Characters.Swordsman);
        float normal = DynamicCamera.singleton.maxOffset;
        HostAims(KeyCode.Mouse1, 0.3f, me.characterCenter);
        Assert.NotNull(me.FindBuff<B_Sniper_EagleVision>());
        Assert.Equal(normal * 3, DynamicCamera.singleton.maxOffset, 3);
        Assert.True(BuildingArea.clearVision && ((C_Sniper)me).eaglevisionEffect.activeSelf);
        Run(4f);
        Assert.Equal(normal, DynamicCamera.singleton.maxOffset, 3);
        Assert.False(BuildingArea.clearVision || ((C_Sniper)me).eaglevisionEffect.activeSelf);
        NoFaults();
    }

    // The blast hits around its point; the field it leaves slows (and with Silence Field silences)
    // the enemies inside for 4 s. A gravity-up ending meanwhile takes back only its 0.4. The card
    // makes the cooldown 12 s.
    [Fact]
    public void TheGravityBlastDamagesAroundAndLeavesAFieldThatSlowsEnemiesInsideIt() {
        Match(Characters.Sniper, Characters.Swordsman, 31);
        Approach(6f);
        int points = me.state.ultimatePoints;
        var blast = me.GetComponent<S_Sniper_GravityExplode>();
        HostAims(KeyCode.LeftShift, 0.05f, his.characterCenter + new Vector2(1, 0));
        Run(0.4f);
        Assert.Equal(his.maxHealth - 10, his.healthRemaining);
        Assert.Equal(points + 3, me.state.ultimatePoints);
        var field = Assert.Single(UnityEngine.Object.FindObjectsOfType<SniperSlowField>());
        Assert.NotNull(his.FindBuff<B_SkillSilence>());
        Assert.Equal("0.4 0.4 2", F(his.movementVelScale, his.gravityScaleModifier, his.jumpVel));
        his.AddBuff<B_Sniper_GravityUP>(me);
        Assert.Equal("0.8", F(his.gravityScaleModifier));
        his.FindBuff<B_Sniper_GravityUP>().DetachBuff();
        Engine.Frame();
        Assert.Equal("0.4", F(his.gravityScaleModifier));
        Bob("MovementX=-1", 1f);
        Assert.Null(his.FindBuff<B_Sniper_GravitySlow>());
        Assert.Equal("1 1", F(his.movementVelScale, his.gravityScaleModifier));
        Run(3f);
        Assert.True(field == null);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<DelayedEffectDestory>(), e => e.name.StartsWith("SlowFieldEnd"));
        Run(7f);
        Assert.True(blast.isInCooldown);
        Run(1f);
        Assert.False(blast.isInCooldown);
        NoFaults();
    }

    // A hit on the block does nothing to the Sniper and resets the blast's cooldown; the host sees
    // the block effect react.
    [Fact]
    public void ABlockedHitResetsTheBlastCooldown() {
        Match(Characters.Sniper, Characters.Swordsman);
        Approach(1.2f);
        HostAims(KeyCode.LeftShift, 0.05f, me.characterCenter + new Vector2(0, 4));
        Run(0.5f);
        Assert.True(me.GetComponent<S_Sniper_GravityExplode>().isInCooldown);
        int hp = me.healthRemaining;
        HostAims(KeyCode.Q, 0.05f, his.characterCenter);
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Bob("", 0.5f);
        Assert.Equal(hp, me.healthRemaining);
        Assert.False(me.GetComponent<S_Sniper_GravityExplode>().isInCooldown);
        Assert.Contains(me.GetComponent<S_Sniper_Block>().blockAnimator.firedTriggers, t => t.StartsWith("Hit"));
        NoFaults();
    }

    // A second jump press within half a second flies (up and down freely) while held and energy
    // lasts: 5 s of flight, refilled over 6 s after 1.5 s.
    [Fact]
    public void ADoubleTapFliesWhileEnergyLastsAndTheEnergyRefills() {
        Match(Characters.Sniper, Characters.Swordsman);
        var energy = me.GetComponent<S_FlyingPassive>();
        void Tap() { Engine.Press(KeyCode.Space); Engine.Frame(); Engine.Release(KeyCode.Space); }
        Tap();
        Run(0.6f);
        Tap();
        Run(0.1f);
        Assert.False(((C_Sniper)me).isFlying);
        Run(1f);
        Tap();
        Run(0.2f);
        Engine.Press(KeyCode.Space);
        Run(0.05f);
        Assert.True(((C_Sniper)me).isFlying && ((C_Sniper)me).airEffect.activeSelf);
        float y = me.transform.position.y;
        Engine.Press(KeyCode.W);
        Run(1f);
        Engine.Release(KeyCode.W);
        Assert.InRange(me.transform.position.y - y, 6f, 8f);
        Assert.Equal(0.8f, energy.energy, 1);
        Run(4.5f);
        Assert.Equal(0f, energy.energy);
        Assert.False(((C_Sniper)me).isFlying);
        Engine.Release(KeyCode.Space);
        Run(1.5f);
        Assert.True(me.characterController.isLanded);
        Run(3f);
        Assert.InRange(energy.energy, 0.4f, 0.6f);
        NoFaults();
    }

    // A slow that lands on a rooted enemy takes nothing from his speed, so it gives nothing back
    // when it ends, whichever ends first.
    [Fact]
    public void SlowsLandingOnARootedEnemyLeaveHisSpeedAsBeforeOnceTheyEnd() {
        Match(Characters.Sniper, Characters.Swordsman);
        Approach(6f);
        his.AddBuff<B_NightmareWallRoot>(me);
        HostAims(KeyCode.LeftShift, 0.05f, his.characterCenter + new Vector2(1, 0));
        Run(0.4f);
        his.AddBuff<B_GhostArrowSlow>(me);
        his.AddBuff<B_Assassin_WraithFormSlow>(me);
        his.AddBuff<B_Assassin_ShadowSwitchSlow>(me);
        his.AddBuff<B_Shield_BasicAttackSlow>(me);
        his.AddBuff<B_Shield_OverdriveEndSlow>(me);
        Assert.Equal(0f, his.movementVelScale);
        Assert.NotNull(his.FindBuff<B_Sniper_GravitySlow>());
        Run(5f);
        Assert.Empty(his.buffList);
        Assert.Equal("1 1", F(his.movementVelScale, his.gravityScaleModifier));
        NoFaults();
    }

    // Hellfire Blizzard: 8 s in place with unlimited beams; the other keyed skills are off.
    [Fact]
    public void TheUltimateHoldsTheSniperInPlaceWithUnlimitedBeamsForEightSeconds() {
        Match(Characters.Sniper, Characters.Swordsman);
        Approach(6f);
        me.AddUltimatePoints(500);
        HostAims(KeyCode.R, 0.05f, me.characterCenter);
        Run(1f);
        var sniper = (C_Sniper)me;
        Assert.True(sniper.ultimateActive && me.FindBuff<B_HellfireBlizzard>() != null);
        Assert.Equal((4, 3, 0f), (me.state.ExtraState, Rings, me.movementVelScale));
        Assert.True(me.characterSkills[1].isDisabled && me.characterSkills[3].isDisabled && me.characterSkills[4].isDisabled);
        float y = me.transform.position.y;
        Engine.Press(KeyCode.Space);
        Run(0.3f);
        Engine.Release(KeyCode.Space);
        Assert.Equal(y, me.transform.position.y);
        Shoot(5);
        Assert.Equal((his.maxHealth - 75, 4), (his.healthRemaining, me.state.ExtraState));
        Run(5f);
        Assert.False(sniper.ultimateActive || me.characterSkills[1].isDisabled);
        Assert.Equal((3, 3, 1f), (Beam.maxSkillCharge, me.state.ExtraState, me.movementVelScale));
        NoFaults();
    }
}

