using UnityEngine;
using Bolt;

//This is an example of a skill that performs a melee attack in the direction the user is facing.
//This needs to be attached to a Character that has one of the classes that inherits CharacterBase.
//Give any/every public variable or function a proper description using XML syntax like these comments.

public class S_AssassinBasicAttack : SkillMeleeAttack
{
	[System.NonSerialized]
	public bool card_HitForHeal;
	private C_Assassin assassinCharacter;

    public override void SkillButtonPressed()
	{
		// While invisible, the basic attack button fires the exit invisibility skill instead of
		// attacking.
		if (assassinCharacter.invisibleBuff != null) {
			assassinCharacter.leaveInvis.SkillButtonPressed ();
		} else {
			base.SkillButtonPressed ();
		}
	}

    //Configurable variables
    public override void Configure()
	{
		base.Configure();
		hitUltimatePointsReward = 6;
		attackHorizontalSpeed = 0.5f;
		airAttackHorizontalSpeed = 1.5f;
		meleeKnockbackDistance = 1.8f;
		isMeleeAttack = true;
		cooldownTime = 2f;
		skillDamage = 15;
		dontPlayRefreshSound = true;
		skillCastDurationFrames = 32;
		skillType = SkillBase.SkillType.selfCast;
		canWalkAndCast = false;
		skillCastType = SkillCastType.click;
		skillName = Localization.assassin.s0Name;
		skillDescription = Localization.assassin.s0Description;
	}
    #region Optional Overrides
    //Use if need a callback each time this skill is attached to the player. If there are modifiers that last through the whole game,
    //set them here for every time this skill is attached to the player. Make sure to run base.SkillAttached().
    public override void SkillAttached()
	{
		// The cast is stored before base.SkillAttached runs, so base code that calls overrides
		// already sees assassinCharacter.
		assassinCharacter=characterBase as C_Assassin;
		base.SkillAttached();
	}
    #endregion
	#region Skill Logic
	//Action to perform on skill command, after this, a Input command will automatically be built and sent to the host from the client.
	protected override void MeleeSkillStartCast(CharacterCommands cmd, AttackType aType)
	{
		//This changes the character state.
		//Choose the animation depending on the type of attack that's being called for.
		//Determined and sent into the SkillMeleeAttack base class through the LandedAttack(),AirAttack(1) and even PronePoseToggle() and CrouchPoseToggle().
		switch (aType)
		{
		case AttackType.landedAttack:
			characterBase.state.A0();
			break;
		case AttackType.airAttack:
			characterBase.state.A2();
			break;
		default:
			break;
		}
	}

    //Action to check if a melee hit should be checked this frame, called every simulation frame (on the server and the owner if mine).
    protected override bool MeleeCheckHitThisFrame(CharacterCommands cmd)
	{
		//Start checking if a character can be hit after few frames.
		if (skillLocalFrame > 14 && skillLocalFrame < 22)
		{
			return true;
		}
		return false;
	}

	protected override void MeleeCharacterHit(CharacterBase charHit)
	{
		base.MeleeCharacterHit(charHit);
		if (BoltNetwork.isServer) {
			// Heal is server-only: 15% of 15 damage, rounded, is 2 per hit.
			if(card_HitForHeal){
				characterBase.Heal (characterBase, Mathf.RoundToInt (skillDamage * 0.15f), false);
			}
		}
		//plays sound effect respective to successful hit or not
		//example of harcoded numbers as well as to force it through this script instead of being through the HitConfirmSoundPlayback function which has it's own
		if (charHit.state.Dead) {
			characterBase.HitConfirmSoundPlayback (8);
		} else {
			characterBase.HitConfirmSoundPlayback (2);
		}
	}
	//Called after this skill's cooldown finishes
	public override void SkillFinishCast(CharacterCommands cmd)
	{
		base.SkillFinishCast(cmd);
		// Both branches do the same thing, so the damage buff from invisibility always ends once a
		// basic attack finishes.
		if (BoltNetwork.isServer) {
			if (assassinCharacter.GetComponent<B_InvisDmgBuff> () != null) {
				assassinCharacter.GetComponent<B_InvisDmgBuff> ().DetachBuff ();
			}
		} else {
			if (assassinCharacter.GetComponent<B_InvisDmgBuff> () != null) {
				assassinCharacter.GetComponent<B_InvisDmgBuff> ().DetachBuff ();
			}
		}
	}
	#endregion
}
