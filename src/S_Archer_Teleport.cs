/*
 * The archer's 40-frame teleport. Frames 1–19 apply zero movement, with the archer untouchable
 * from frame 1. Frame 20 moves the archer toward the target, up to mRange. Frames 21–40 hold it
 * without gravity, facing the mouse. The teleport can also be started from inside another skill:
 * SetSkillTeleportingReturn records that skill and its frame. On the last frame,
 * ReturnToSkillTeleporting makes that skill current again and advances it by the teleport's
 * length, capped at a maximum frame. A frame value of -100 marks no pending return.
 */
using UnityEngine;

public class S_Archer_Teleport : SkillTargetPosition
{
    [HideInInspector]
    public S_ArcherShootArrow archerShootArrow;
    [HideInInspector]
    public S_Archer_Ultimate archerUltimate;

    public GameObject[] teleportAnimations;

    [System.NonSerialized]
    SkillBase teleportingSkillReturn;
    [System.NonSerialized]
    int skillFrameAtTeleport = -100; 
    [System.NonSerialized]
    int maxReturnFrame = -100;

    [System.NonSerialized]
    public float mRange = 18;

    public override void Configure()
    {
        base.Configure();

        isMovementAbility = true;
        cooldownTime = 5;

        skillCastDurationFrames = 40;
        canWalkAndCast = false;

        skillCastType = SkillCastType.click;

        skillName = Localization.archer.s1Name;   
        skillDescription = Localization.archer.s1Description;
    }

    public void SetSkillTeleportingReturn(CharacterCommands cmd, SkillBase skill, int skillFrame, int maxReturnFrame)
    {
        // InitializeSkill calls ClearSkillTeleportingReturn, so it must run before the return
        // fields are set. Otherwise they would be wiped.
        InitializeSkill(cmd);

        skillTargetPosition = cmd.Input.SkillTargetPosition;

        teleportingSkillReturn = skill;
        skillFrameAtTeleport = skillFrame;
        this.maxReturnFrame = maxReturnFrame;
    }

    public void ClearSkillTeleportingReturn()
    {
        skillFrameAtTeleport = -100;
        teleportingSkillReturn = null;
    }

    public void ReturnToSkillTeleporting()
    {
        // The interrupted skill is made current again before its frame is forced.
        characterBase.skillBeingCast = teleportingSkillReturn;
        // The skill resumes as if it had kept running during the teleport. From S_Archer_Ultimate,
        // the cap is 325 - 1 = 324. A teleport at frame 100 resumes at 140, while one at frame 300
        // would give 340 and is capped to 324.
        int targetFrame = skillFrameAtTeleport + skillCastDurationFrames;
        if(targetFrame > maxReturnFrame)
        {
            targetFrame = maxReturnFrame;
        }
        teleportingSkillReturn.ForceSkillFrame(targetFrame);
    }

    public override void InitializeSkill(CharacterCommands cmd)
    {
        base.InitializeSkill(cmd);

        ClearSkillTeleportingReturn();
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        characterBase.state.S1();
    }

    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();
        GameObject.Instantiate(teleportAnimations[0], new Vector2(transform.Find("TrueCenter").transform.position.x, transform.Find("TrueCenter").transform.position.y + 0.3f), Quaternion.identity);
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);

        // Frames below 20 hold the archer, frames above 20 hold it without gravity, and frame 20
        // performs the jump.
        if(skillLocalFrame < 20)
        {
            // Untouchable is set on frame 1 and cleared on frame 21. A cancel also clears it.
            if (skillLocalFrame == 1)
            { characterBase.isUntouchable = true; }

            characterBase.characterController.DeltaMovement(Vector2.zero);
        }
        else if(skillLocalFrame > 20)
        {
            if(skillLocalFrame == 21)
            { characterBase.isUntouchable = false;}
            characterBase.characterController.DeltaMovementIgnoreGravity(Vector2.zero);

            // If the archer's centre is left of the mouse, it faces right with scale 1; otherwise
            // it is mirrored.
            if ((characterBase.characterCenter - GetMouseWorldPosition()).x < 0)
            {
                transform.localScale = Vector3.one;
            }
            else
            {
                transform.localScale = new Vector3(-1f, 1, 1);
            }

        }
        else
        {
            // The move starts from the collider centre and heads toward the command's target,
            // limited to range 18. Vertical velocity is zeroed so the archer does not keep its
            // fall speed.
            InstantMovement(characterBase.characterCollider.bounds.center, cmd.Input.SkillTargetPosition, mRange);
            characterBase.characterController.velY = 0;
        }

        // The return only fires on the final frame (40), so a cancelled teleport never resumes the
        // other skill.
        if(skillLocalFrame == skillCastDurationFrames)
        {

            if(teleportingSkillReturn != null)
            {
                ReturnToSkillTeleporting();
            }
        }
    }

    public override void RessetSkillFrame(CharacterCommands cmd)
    {
        base.RessetSkillFrame(cmd);
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
    }

    public override void SkillCanceled()
    {
        base.SkillCanceled();

        // This clears any pending return frame and untouchable, which matters for a cancel during
        // frames 1–20.
        skillFrameAtTeleport = -100;
        characterBase.isUntouchable = false;
    }

    public override void SkillCanceled_ClientLostControl()
    {
        base.SkillCanceled_ClientLostControl();

        // Losing control clears only the pending frame and leaves isUntouchable and
        // teleportingSkillReturn as they are.
        skillFrameAtTeleport = -100;
    }

    void OnValidate()
    {
        archerUltimate = this.gameObject.GetComponent<S_Archer_Ultimate>();
        archerShootArrow = this.gameObject.GetComponent<S_ArcherShootArrow>();
    }
}
