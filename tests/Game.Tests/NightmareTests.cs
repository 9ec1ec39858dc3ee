using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Characters = TeleportBrawlData.CharactersData.Characters;

// The Nightmare's skills by their keys (LMB dash, RMB wraith form, Shift wall, Q block,
// R ultimate) against Bob, a Swordsman.
public class NightmareTests : DuelTest {
    S_Nightmare_BasicAttack Dash { get { return me.GetComponent<S_Nightmare_BasicAttack>(); } }

    // The dash aims for 15 frames at the pointer (3 to 8 units), then hits at its end.
    [Fact]
    public void TheDashHitsAndKnocksBackAtItsEndAndHasTwoCharges() {
        Match(Characters.Nightmare, Characters.Swordsman);
        Approach(5f);
        int points = me.state.ultimatePoints;
        float x = me.transform.position.x, bx = his.transform.position.x;
        HostAims(KeyCode.Mouse0, 0.8f, his.characterCenter);
        Assert.Equal(his.maxHealth - 10, his.healthRemaining);
        Assert.Equal(points + 3, me.state.ultimatePoints);
        Assert.InRange(me.transform.position.x - x, 4f, 5.5f);
        Assert.InRange(bx - his.transform.position.x, 4f, 7.5f);
        Assert.NotNull(his.FindBuff<B_Nightmare_KnockbackStunCheck>());
        Assert.Equal(new[] { "Cast", "EndEarly" }, ((C_Nightmare)me).dashAnimator.firedTriggers);
        Run(0.5f);
        Assert.Null(his.FindBuff<B_Nightmare_KnockbackStunCheck>());
        Assert.Null(his.FindBuff<B_NightmareWallStun>());
        // An aim a unit away still dashes 3; the third press finds no charge.
        x = me.transform.position.x;
        HostAims(KeyCode.Mouse0, 0.8f, me.characterCenter + new Vector2(1, 0));
        Assert.InRange(me.transform.position.x - x, 2.8f, 3.4f);
        x = me.transform.position.x;
        HostAims(KeyCode.Mouse0, 0.8f, me.characterCenter + new Vector2(5, 0));
        Assert.Equal(x, me.transform.position.x);
        Assert.True(Dash.chargesLeft == 0 && Dash.isInCooldown);
        NoFaults();
    }

    // A knocked-back enemy that hits an uncrossable wall within 0.5 s takes 10 more and is
    // stunned 1.2 s; the Unholy Force card gives a dash charge back.
    [Fact]
    public void AnEnemyKnockedIntoAWallIsDamagedAndStunnedAndTheCardRefundsADash() {
        Match(Characters.Nightmare, Characters.Swordsman, 36);
        Bob("MovementX=1", 2f);
        me.transform.position = his.transform.position - new Vector3(4, 0);
        Run(0.2f);
        HostAims(KeyCode.Mouse0, 0.8f, his.characterCenter - new Vector2(0.6f, 0));
        Assert.Equal(his.maxHealth - 20, his.healthRemaining);
        Assert.NotNull(his.FindBuff<B_NightmareWallStun>());
        Assert.True(his.isStunned);
        Assert.Equal(2, Dash.chargesLeft);
        Run(1.2f);
        Assert.False(his.isStunned);
        NoFaults();
    }

    // Held toward the pointer the Nightmare flies through the floor, untouchable; letting go ends
    // it with 5 damage and a knockback to the enemies within 3.
    [Fact]
    public void WraithFormFliesThroughTerrainAndHitsAroundOnExit() {
        Match(Characters.Nightmare, Characters.Swordsman);
        Approach(2f);
        Vector2 down = me.characterCenter + new Vector2(0, -4), up = down + new Vector2(0, 8);
        Aim(down);
        Engine.Press(KeyCode.Mouse1);
        for (int i = 0; i < 30; i++) { Aim(down); Engine.Frame(); }
        Assert.True(me.transform.position.y < -1.5f && me.isUntouchable && me.state.Untouchable);
        for (int i = 0; i < 16; i++) { Aim(up); Engine.Frame(); }
        Engine.Release(KeyCode.Mouse1);
        Run(0.6f);
        Assert.Equal(his.maxHealth - 5, his.healthRemaining);
        Assert.InRange(Mathf.Abs(his.transform.position.x - me.transform.position.x), 4f, 9f);
        Assert.False(me.isUntouchable);
        Run(0.5f);
        Assert.True(me.characterController.isLanded && me.transform.position.y >= 0);
        Assert.True(me.GetComponent<S_Nightmare_WraithForm>().isInCooldown);
        NoFaults();
    }

    // Letting go before the flight starts (frame 16) cancels it at whatever frame, leaving the
    // Nightmare touchable and the skill ready.
    [Fact]
    public void WraithFormLetGoEarlyIsCancelledWithoutCooldownOrUntouchability() {
        Match(Characters.Nightmare, Characters.Swordsman);
        var wraith = me.GetComponent<S_Nightmare_WraithForm>();
        for (int n = 1; n < 15; n++) {
            Engine.Press(KeyCode.Mouse1);
            for (int i = 0; i < n; i++) Engine.Frame();
            Engine.Release(KeyCode.Mouse1);
            Run(0.2f);
            Assert.False(me.isUntouchable || wraith.isInCooldown || me.skillBeingCast != null, "held " + n);
        }
        NoFaults();
    }

    // A drag places an upright wall at its start (a sideways drag a flat one); it turns solid 0.4 s
    // later and blocks for 8 s. Shadow Blockade's card roots (and silences) the enemies beside it
    // while it grows.
    [Fact]
    public void TheWallTurnsSolidBlocksAndWithTheCardRootsEnemiesBesideIt() {
        Match(Characters.Nightmare, Characters.Swordsman, 40);
        Approach(4f);
        int side = Side;
        Vector2 at = his.characterCenter + new Vector2(0.6f * side, 0);
        HostAims(KeyCode.LeftShift, 0.3f, at, at + new Vector2(0, 2));
        Run(0.45f);
        var wall = Object.FindObjectOfType<P_Nightmare_Wall>();
        Assert.InRange(wall.transform.position.x, at.x - 0.3f, at.x + 0.3f);
        Assert.False(wall.colliderBox.enabled);
        Assert.NotNull(his.FindBuff<B_NightmareWallRoot>());
        Assert.NotNull(his.FindBuff<B_SkillSilence>());
        Assert.Equal(0f, his.movementVelScale);
        Run(1.2f);
        Assert.True(wall.colliderBox.enabled);
        Assert.Null(his.FindBuff<B_NightmareWallRoot>());
        Bob("MovementX=" + side, 1f);
        Assert.True((his.transform.position.x - wall.transform.position.x) * side < 0);
        Run(7f);
        Assert.True(wall == null);
        Bob("MovementX=" + side, 1f);
        Assert.True((his.transform.position.x - at.x) * side > 0);
        Skill<S_Nightmare_CreateWall>(me).RessetSkill();
        at = his.characterCenter + new Vector2(1.5f, 1.6f);
        HostAims(KeyCode.LeftShift, 0.3f, at, at + new Vector2(2, 0));
        Run(1.5f);
        float y = his.transform.position.y;
        Bob("Jump=1");
        Bob("Jump=2", 0.3f);
        Assert.InRange(his.transform.position.y - y, 0f, 0.8f);
        NoFaults();
    }

    // A drag upward stands the wall upright, taller than wide; an enemy the dash knocks into it
    // stops there and takes the wall hit's 10 besides the dash's.
    [Fact]
    public void TheWallDraggedUpStandsUprightAndStopsAnEnemyKnockedIntoIt() {
        Match(Characters.Nightmare, Characters.Swordsman);
        Approach(4f);
        int side = Side;
        Vector2 at = his.characterCenter + new Vector2(-side, 1);
        HostAims(KeyCode.LeftShift, 0.3f, at, at + new Vector2(0, 2));
        Run(2f);
        var wall = Object.FindObjectOfType<P_Nightmare_Wall>();
        Assert.True(wall.colliderBox.bounds.size.y > wall.colliderBox.bounds.size.x);
        HostAims(KeyCode.Mouse0, 0.8f, his.characterCenter + new Vector2(0.6f * side, 0));
        Assert.Equal(his.maxHealth - 20, his.healthRemaining);
        Assert.True((his.transform.position.x - wall.transform.position.x) * side > 0);
        NoFaults();
    }

    // A blocked hit costs nothing and gives back one dash charge; with the card the block heals 6
    // instead.
    [Theory]
    [InlineData(-1, 20, 1)]
    [InlineData(35, 14, 0)]
    public void ABlockedHitGivesBackADashChargeOrWithTheCardHeals(int card, int lost, int charges) {
        Match(Characters.Nightmare, Characters.Swordsman, card);
        Approach(1.2f);
        Dash.ApplyCooldown();
        Dash.ApplyCooldown();
        me.DealDamage(20, GenericKillers.Killers.Trap);
        HostAims(KeyCode.Q, 0.05f, his.characterCenter);
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Bob("", 0.6f);
        Assert.Equal(me.maxHealth - lost, me.healthRemaining);
        Assert.Equal(charges, Dash.chargesLeft);
        NoFaults();
    }

    // The ultimate roots and silences the enemies within 12 for 4 s; a dash on a rooted enemy
    // stuns him as a wall would.
    [Fact]
    public void TheUltimateRootsAndSilencesEnemiesInRangeAndADashThenStuns() {
        Match(Characters.Nightmare, Characters.Swordsman);
        me.transform.position = his.transform.position - new Vector3(13, 0);
        Run(0.2f);
        me.AddUltimatePoints(500);
        HostAims(KeyCode.R, 0.05f, me.characterCenter);
        Run(1.3f);
        Assert.Null(his.FindBuff<B_NightmareUltRoot>());
        Approach(5f);
        me.AddUltimatePoints(500);
        HostAims(KeyCode.R, 0.05f, me.characterCenter);
        Run(1.3f);
        Assert.NotNull(his.FindBuff<B_NightmareUltRoot>());
        Assert.NotNull(his.FindBuff<B_SkillSilence>());
        float x = his.transform.position.x;
        Bob("MovementX=1 Jump=1", 0.5f);
        Assert.Equal(x, his.transform.position.x);
        HostAims(KeyCode.Mouse0, 0.8f, his.characterCenter);
        Assert.NotNull(his.FindBuff<B_NightmareWallStun>());
        Assert.Equal(his.maxHealth - 20, his.healthRemaining);
        Run(3f);
        Assert.Null(his.FindBuff<B_NightmareUltRoot>());
        Assert.Equal(1f, his.movementVelScale);
        NoFaults();
    }
}

// C_Nightmare.VerticalCollisionEnter: landing on a moving platform parents the
// Nightmare to it like everyone else, and the DominionTest elevator carries it up.
public class NightmareElevatorTests : MapTest {
    [Fact]
    public void TheElevatorCarriesTheNightmare() {
        Play(6, (int)Characters.Nightmare, "Ana");
        CharacterBase me = CharOf(null);
        Assert.IsType<C_Nightmare>(me);
        Elevator elevator = Object.FindObjectOfType<Elevator>();
        while (elevator.transform.position.y > elevator.point1.position.y + 0.01f) Do("wait 0.1");
        Place(me, -16, elevator.transform.position.y + 0.25f);
        Do("wait 0.2");
        Assert.Same(elevator.transform, me.transform.parent.parent);
        float height = me.transform.position.y - elevator.transform.position.y;
        while (elevator.transform.position.y < elevator.point2.position.y - 0.01f) Do("wait 0.1");
        Assert.Equal(elevator.transform.position.y + height, me.transform.position.y, 1);
    }
}
