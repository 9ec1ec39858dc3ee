/*
 * Configures the shield hero's melee basic attack and picks its timing from overdrive. At cast
 * start it reads the owner's overdriveActivated, sets the cast length to 28 or 36 frames, and
 * fires a state event that C_SHIELD maps to a sound. Hits count only inside a frame window. Each
 * hit can add a slow buff and plays a kill or normal confirm sound.
 */
using UnityEngine;
using Bolt;
using UdpKit;
using System;

public class S_SHIELDBasicAttack : SkillMeleeAttack {
    [NonSerialized] public bool card_OnHitSlow = false;
    bool overdriveActiveAttack = false;
	
	[NonSerialized]public int normalDurationFrames = 36;
	[NonSerialized]public int overdriveDurationFrames = 28;

	public override void Configure (){
		base.Configure ();
        hitUltimatePointsReward = 5;
        
		attackHorizontalSpeed = 0;
		airAttackHorizontalSpeed = 3;
		meleeKnockbackDistance = 2f;
		isMeleeAttack = true;
		skillDamage = 7;
		cooldownTime = 1.25f;
		dontPlayRefreshSound = true;
		skillCastDurationFrames = normalDurationFrames;
		skillType = SkillType.selfCast;
		canWalkAndCast =  false;
		skillCastType = SkillCastType.click;
		skillName = Localization.shield.s0Name;
		skillDescription = Localization.shield.s0Description;
	}
	
	protected override void MeleeSkillStartCast (CharacterCommands cmd, AttackType aType){
		// Overdrive is sampled once per cast, so toggling it mid-swing does not change that
		// swing's hit window or length.
		overdriveActiveAttack = (characterBase as C_SHIELD).overdriveActivated;
		skillCastDurationFrames = overdriveDurationFrames;
		if (overdriveActiveAttack) {
			switch (aType){
			case AttackType.landedAttack:
				characterBase.state.A3();
				break;
			case AttackType.airAttack:
				characterBase.state.A1();
				break;
			}
		} else {
			skillCastDurationFrames = normalDurationFrames;
			switch (aType){
			case AttackType.landedAttack:
				characterBase.state.A0();
				break;
			case AttackType.airAttack:
				characterBase.state.A2();
				break;
			}
		}
	}
	
	protected override bool MeleeCheckHitThisFrame (CharacterCommands cmd){
		if (overdriveActiveAttack == false)
		{
			// Normal swings hit on frames 24 to 32 of 36; overdrive swings hit on frames 11 to 24
			// of 28.
			if (skillLocalFrame > 23 && skillLocalFrame < 33)
			{
			return true;
			}
		} else if (skillLocalFrame > 10 && skillLocalFrame < 25)
		{
		return true;
		}
		return false;
	}
	
	protected override void MeleeCharacterHit (CharacterBase charHit){
		base.MeleeCharacterHit (charHit);
        if (card_OnHitSlow == true)
        {
            charHit.AddBuff<B_Shield_BasicAttackSlow>(charHit);
        }
        if (charHit.state.Dead)
        {
            characterBase.HitConfirmSoundPlayback(10);
        }
        else
        {
            characterBase.HitConfirmSoundPlayback(7);
        }
    }
}
