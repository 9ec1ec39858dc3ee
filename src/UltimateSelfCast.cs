/*
 * A self-cast ultimate: it only sets its skill type, and its input polling passes through to the
 * base class unchanged.
 */
using UnityEngine;

//For self cast ultimates
public class UltimateSelfCast :  UltimateBase
{


	public UltimateSelfCast()
	{
	}
    
    public override void Configure ()
	{
		skillType = SkillBase.SkillType.selfCast;
	}
	
	public override void PollSkillInputStart (ICharacterCommandsInput input)
	{
		base.PollSkillInputStart (input);
	}
	
	public override void PollSkillInputDuration (ICharacterCommandsInput input)
	{
		base.PollSkillInputDuration (input);
	}

}
