/*
 * Configures the sniper's drag-aimed basic attack with three charges and spawns its beam. Charge
 * changes are written into state.ExtraState, which C_Sniper shows as rings, except while it holds
 * 4 for the ultimate. The shot is sent as a controller-predicted projectile, and each received
 * creation instantiates a P_Sniper_Beam rotated toward the target.
 */
using System;
using UnityEngine;

public class S_Sniper_BasicAttack : SkillHoldAndDrag
{
[NonSerialized]
public bool card_MoveDownAtkUp;
[NonSerialized]
public bool card_SpeedUpOnHit;
[NonSerialized]
public bool card_ForesightBeam;


    public GameObject beamProjectilePrefab;

   [NonSerialized]
   public C_Sniper sniper;

    public override void Configure()
    {
        base.Configure();

        //DEFAULT SKILL SPECIFIC ATRIBUTES - CHANGE NOT MANDATORY
        isAttackAbility = true;
        cooldownTime = 3f;
        dontPlayRefreshSound = true;
        skillCastDurationFrames = 10;
        canWalkAndCast = true;
        applyCooldownAtStartCast = true;
        hasCharges = true;
        maxSkillCharge = 3;
        maxDragLength = 4f;
        skillName = Localization.sniper.s0Name;
        skillDescription = Localization.sniper.s0Description;
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
        sniper = characterBase as C_Sniper;
    }

    protected override void ChargeRefreshed()
    {
        // chargesLeft is reset to one below the maximum before the base runs; ExtraState then
        // copies whatever count the base leaves.
        chargesLeft = maxSkillCharge - 1;

        base.ChargeRefreshed();
        // Only the server or the controlling client writes ExtraState.
        if (BoltNetwork.isServer || characterBase.entity.hasControl)
        {
            if (characterBase.state.ExtraState != 4)
            {
                characterBase.state.ExtraState = chargesLeft;
            }
        }
    }

    protected override void DragActivateSkill()
    {
        base.DragActivateSkill();
        // Each shot restarts the charge timer at the full 3-second cooldown.
        chargeRefresher = cooldownTime;
    }

    protected override bool DragAttackPositionAllowed(Vector2 pos)
    {
        // In team modes with exactly two spawn areas, a drag ending inside the enemy team's area
        // is rejected.
        if (GameModeBase.singleton.hasTeams && MapInfo.singleton.teamSpawnAreas != null && MapInfo.singleton.teamSpawnAreas.Length == 2 && (MapInfo.singleton.teamSpawnAreas[characterBase.enemyTeam].isPointInside(pos)))
        {
            return false;
        }


        return true;
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        if (characterBase.state.ExtraState != 4)
        {
            characterBase.state.ExtraState = chargesLeft;
        }

        // Remaining charges of 2, 1 and 0 select the A0, A1 and A2 state triggers in that order.
        if (chargesLeft == 2)
        {
            characterBase.state.A0();
        }
        else if (chargesLeft == 1)
        {
            characterBase.state.A1();
        }
        else if (chargesLeft == 0)
        {
            characterBase.state.A2();
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);

        ShootProjectile(startPosition, cmd.Input.SkillTargetPosition);
    }

    void ShootProjectile(Vector2 start, Vector2 end)
    {
        characterBase.CreateProjectileTargetDirectionControllerPredicted(start, end, skillID);
    }

    public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
    {
        base.Received_CreateProjectileTargetPosition(origin, target,uniqueID);

        float rot_z = AuxiliarMethods.AngleBetweenPointsDegrees(origin, target);
        // The beam's z rotation is the angle from origin to target, which P_Sniper_Beam later uses
        // as its knockback direction.
        GameObject spawnedProj = (GameObject)Instantiate(beamProjectilePrefab, origin, Quaternion.Euler(new Vector3(0, 0, rot_z)));
        P_Sniper_Beam projController = spawnedProj.GetComponent<P_Sniper_Beam>();

        projController.SetProjectile(latencyAtStartCast, characterBase,uniqueID);
    }
}
