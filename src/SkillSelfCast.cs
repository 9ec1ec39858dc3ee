/*
 * Base for skills cast on the caster itself: Configure sets selfCast, and input polling passes
 * straight through to SkillBase.
 */
using UnityEngine;

public abstract class SkillSelfCast : SkillBase
{

    public override void Configure()
    {
        skillType = SkillType.selfCast;
    }


    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        base.PollSkillInputStart(input);
    }
    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);
    }
}
