/*
 * Two-charge teleport with a 5 second cooldown and a 46 frame cast. Each peer spawns the first
 * teleport animation at the character's TrueCenter when it starts; the character is held still
 * before frame 25, moved toward the target once on frame 25, then held still with gravity off.
 */
using UnityEngine;

public class S_Teleport : SkillTargetPosition
{
    [System.NonSerialized]
    public float mRange = 9f;
    /// <summary>
    /// Only element 0 is used, so the array needs at least one entry.
    /// </summary>
    public GameObject[] teleportAnimations;
    
    public override void Configure()
    {
        base.Configure();
        hasCharges = true;
        isMovementAbility = true;
        maxSkillCharge = 2;
        cooldownTime = 5f;
        skillCastDurationFrames = 46;
        canWalkAndCast = false;
        skillCastType = SkillBase.SkillCastType.click;
        skillName = Localization.swordsman.s1Name;
        skillDescription = Localization.swordsman.s1Description;
    }

    #region Skill states Callbacks
    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        characterBase.state.S2();
    }
    #endregion

    #region Everyone Effect Callback
    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();
        GameObject.Instantiate(teleportAnimations[0], transform.Find("TrueCenter").transform.position, Quaternion.identity);
    }
    #endregion

    public override void SkillCanceled()
    {
        base.SkillCanceled();
        characterBase.isUntouchable = false;
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        // Frame timeline: isUntouchable set on frame 1, the move on frame 25, state.Untouchable
        // cleared on frame 30; a cancel clears isUntouchable.
        if (skillLocalFrame < 25)
        {
            if (skillLocalFrame == 1 && cmd.IsFirstExecution)
            {
                characterBase.isUntouchable = true;
            }
            characterBase.characterController.DeltaMovement(Vector2.zero);
        }
        else if (skillLocalFrame > 25)
        {
            if (skillLocalFrame == 30 && cmd.IsFirstExecution)
            {
                characterBase.state.Untouchable = false;
            }
            characterBase.characterController.DeltaMovementIgnoreGravity(Vector2.zero);
        }
        else
        {
            //We do this here otherwise the teleport effect looped more than once because this method is called on every FixedUpdateNetwork. We only use it to know what frame is the teleport occurring
            InstantMovement(characterBase.characterCollider.bounds.center, cmd.Input.SkillTargetPosition, mRange);
            // InstantMovement gets mRange (9) as its range; vertical velocity is then zeroed so no
            // vertical speed remains after the move.
            characterBase.characterController.velY = 0f;
        }
    }
}
