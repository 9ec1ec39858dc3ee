using UnityEngine;


//Base scrip for all skillShots with a target location, projectile types should use another script
public abstract class SkillTargetPosition :  SkillBase
{
    //Used to know at what point the skill was casted towards
    protected Vector2 skillTargetPosition;

    //Should the skill stop at the caster until the skill ends
    protected bool lockTargetAtStart = true;

    public override void Configure()
    {
        skillType = SkillBase.SkillType.targetPosition;
    }

    /// <summary>
    /// Captures the cursor on the first input frame and keeps a copy for the later frames.
    /// </summary>
    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        base.PollSkillInputStart(input);
        input.SkillTargetPosition = GetMouseWorldPosition();
        skillTargetPosition = input.SkillTargetPosition;
    }

    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);

        // With lockTargetAtStart the whole cast aims at the press position. Otherwise each frame
        // follows the live cursor.
        if (lockTargetAtStart)
        {
            input.SkillTargetPosition = skillTargetPosition;
        }
        else
        {
            input.SkillTargetPosition = GetMouseWorldPosition();
        }
    }

}
