/*
 * Click-cast skill that throws the shield ball toward a target point. Starting the cast picks the
 * cooldown from overdrive (5.5 s normally, 1.25 s in overdrive), calls state.S2() and shows the
 * arrow indicator. Each cast frame holds the caster still and, on a first execution, aims the
 * arrow at the target; finishing the cast requests a predicted projectile. When the projectile
 * creation is received, the regular or overdrive prefab is spawned facing the target. The cooldown
 * is not applied at cast start; the spawned projectile applies it on a hit or at maximum distance.
 */
using UnityEngine;
using System;

/// <summary>
/// Sends the shield ball to an ally
/// </summary>
public class S_SHIELD_GiveAllyShield : SkillTargetPosition
{
    public bool card_extraOnHitBenefit;
    [NonSerialized]
    public C_SHIELD shieldCharacter;
    [NonSerialized]
    public B_Shield_Shield shieldBuff;
    public bool card_extraOnApplyBenefit;

    public GameObject shieldProjectilePrefab;
    public GameObject shieldODProjectilePrefab;

    public S_SHIELD_ShieldController shieldMaster;

    public S_SHIELD_Explode shieldExplodeSkill;

    /// <summary>
    /// Created only on the owning client and null elsewhere, which is why every use checks for
    /// null.
    /// </summary>
    private SkillArrowIndicator skillIndicator;

    public override void Configure()
    {
        base.Configure();
        cooldownTime = 5.5f;

        isMovementAbility = true;

        skillCastDurationFrames = 25;
        canWalkAndCast = false;

        lockTargetAtStart = false;

        applyCooldownAtStartCast = false;

        skillCastType = SkillCastType.click;

        skillName = Localization.shield.s1Name;
        skillDescription = String.Format(Localization.shield.s1Description, Localization.game.skillCastTypeRecast);
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
        shieldCharacter = characterBase as C_SHIELD;

        if (characterBase.isMine)
        {
            // Created hidden and shown only while a cast is in progress.
            skillIndicator = SkillArrowIndicator.CreateIndicator();
            skillIndicator.Hide();
        }

    }

    #region input/flow

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        // Chosen again at every cast start, so the cooldown follows whether overdrive is on at
        // that moment.
        if (shieldCharacter.overdriveActivated == false)
        {
            cooldownTime = 5.5f;
        }
        else
        {
            cooldownTime = 1.25f;
        }

        characterBase.state.S2();

        if (skillIndicator != null)
        {
            skillIndicator.Hide(false);
        }
        
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        ShootProjectile(cmd.Input.SkillTargetPosition);

        if (skillIndicator != null)
        {
            skillIndicator.Hide();
        }
    }

    public override void SkillCanceled()
    {
        base.SkillCanceled();

        if (skillIndicator != null)
        {
            skillIndicator.Hide();
        }
    }

    #endregion

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        // Zero movement on every cast frame keeps the caster in place, matching canWalkAndCast
        // being false.
        characterBase.characterController.DeltaMovement(Vector2.zero);

        // Only the first execution of a command updates the arrow, so re-executed frames don't
        // redraw it.
        if (cmd.IsFirstExecution && skillIndicator != null)
        {
            skillIndicator.SetArrow(characterBase.characterCenter, cmd.Input.SkillTargetPosition, 2f);
        }
    }



    #region Special Shield Effects

    public void ShootProjectile(Vector2 targetPos)
    {
        characterBase.CreateProjectileTargetDirectionControllerPredicted(characterBase.characterCollider.bounds.center, targetPos, skillID);
    }

    public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
    {
        base.Received_CreateProjectileTargetPosition(origin, target, uniqueID);

        GameObject projectileObject = null;

        // The angle in degrees from origin to target becomes the z rotation, so the prefab faces
        // the throw direction.
        float angle = AuxiliarMethods.AngleBetweenPointsDegrees(origin, target);

        if (shieldCharacter.overdriveActivated == false)
        {
            projectileObject = Instantiate(shieldProjectilePrefab, origin, Quaternion.Euler(new Vector3(0f, 0f, angle)));
        }
        else
        {
            projectileObject = Instantiate(shieldODProjectilePrefab, origin, Quaternion.Euler(new Vector3(0f, 0f, angle)));
        }

        

        var projectile = projectileObject.GetComponent<P_Shield_Shieldprojectile>();
        // The flight direction is passed unnormalized as target minus origin, together with the
        // latency recorded at cast start.
        projectile.SetDirectionalProjectile(latencyAtStartCast, characterBase, uniqueID, target - origin);
    }
    #endregion
}
