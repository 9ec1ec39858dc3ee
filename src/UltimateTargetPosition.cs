/*
 * An ultimate aimed at a world point: the start poll writes the mouse position into the input and
 * stores it, and every later poll writes the current mouse position again.
 */
using UnityEngine;


//For Target position ultimates
public class UltimateTargetPosition :  UltimateBase
{
    //Used to know at what point the skill was casted towards
    protected Vector2 skillTargetPosition;

    public UltimateTargetPosition()
	{
	}

    public override void Configure()
    {
        // Runs first so UltimateBase sets cooldownTime to 0 before the skill type is set.
        base.Configure();
        skillType = SkillBase.SkillType.targetPosition;
    }

    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        base.PollSkillInputStart(input);
        input.SkillTargetPosition = GetMouseWorldPosition();
        skillTargetPosition = input.SkillTargetPosition;
    }

    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);
        // This follows the cursor while the skill lasts, while skillTargetPosition keeps the
        // starting point.
        input.SkillTargetPosition = GetMouseWorldPosition();
    }
}
