/*
 * Two-charge sniper teleport with a 5 second cooldown and a 49 frame cast; starting the cast fires
 * the S2 state trigger.
 */
using UnityEngine;

public class S_Sniper_Teleport : SkillTargetPosition
{
    public override void Configure()
    {
        base.Configure();
        hasCharges = true;
        isMovementAbility = true;
        maxSkillCharge = 2;
        cooldownTime = 5f;
        skillCastDurationFrames = 49;
        canWalkAndCast = false;
        skillName = "Teleport";
        skillDescription = "RMB: teleport to the target location after a brief delay";
    }

    #region State Callbacks
    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        characterBase.state.S2();
    }
    #endregion
}
