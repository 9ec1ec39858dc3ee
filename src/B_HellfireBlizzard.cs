//UnityEngine
using UnityEngine;

//Other #usings
using BoltInternal;
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Holds the sniper in place with unlimited basic attack charges for 8 seconds.
/// </summary>
public class B_HellfireBlizzard : BuffBase  {
	C_Sniper sniperCharacter;
	S_Sniper_BasicAttack basicAttack;
	S_Sniper_EagleVision eagleVision;
	S_Sniper_Ultimate ultimate;
	Animator ultimateEffectInstance;

	private float movementOriginal;
	private float gravityOriginal;


	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_HellfireBlizzard() {
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 8f;
	}

	//Override this function to write what happens when the script is attached/applied.
	public override void EffectAttached(){
		base.EffectAttached();
		//casting for sniper
		sniperCharacter = buffOwner as C_Sniper;
		//find skill components
		basicAttack = sniperCharacter.GetComponent<S_Sniper_BasicAttack> ();
		eagleVision = sniperCharacter.GetComponent<S_Sniper_EagleVision> ();
		ultimate = sniperCharacter.FindSkill<S_Sniper_Ultimate> ();
		//deal with cards and the duration reduction.
		if (ultimate.card_unstoppableUltimate) {
			// With the card the hold lasts 8 - 3 = 5 seconds.
			duration -= 3f;
		}
		sniperCharacter.ultimateActive = true;

		if(sniperCharacter.isMine){
			// Camera, vision and skill toggles are local-only, so they run just on the sniper's
			// own client and are undone under the same check in EffectDetached.
			DynamicCamera.singleton.runTimeMaxMouseOffsetChange(25f);
			//Check the building area script to see if the clear buildings condition is met and then do what it does under it;
			BuildingArea.clearVision = true;
			//Turn off these skills, so the sniper can't use them basically
			sniperCharacter.characterSkills[1].SkillInactiveToggle();
			sniperCharacter.characterSkills[3].SkillInactiveToggle();
			sniperCharacter.characterSkills[4].SkillInactiveToggle();
		}
	}
		
	//Write everything this Effect should do apply while it's applied.
	public override void ApplyEffect(){
		base.ApplyEffect ();
		//Set the Basics maximum charge to 100, not the normal 3
		basicAttack.maxSkillCharge = 100;
		basicAttack.RessetSkill ();
		//Store the original gravity and movement value so we can restore it once done.
		movementOriginal = sniperCharacter.movementVelScale;
		gravityOriginal = sniperCharacter.gravityScale;

		//card
		if (ultimate.card_unstoppableUltimate) {
			sniperCharacter.isInvulnerable = true;
		}
		sniperCharacter.movementVelScale = 0;
		sniperCharacter.gravityScale = 0;
		// Velocity is cleared only where the controller is simulated, the server or the owner, so
		// the sniper stops at once instead of drifting.
		if (BoltNetwork.isServer || sniperCharacter.isMine) {
			sniperCharacter.characterController.velY = 0;
			sniperCharacter.characterController.velX = 0;
			sniperCharacter.SetControllerGravityScale();
		}
	}
	//When the buffs duration end or it's removed early perform these actions / stop the actions we applied previously
	public override void RemoveEffect() {
		base.RemoveEffect ();
		if (BoltNetwork.isServer || sniperCharacter.isMine) {
			sniperCharacter.movementVelScale = movementOriginal;
			sniperCharacter.gravityScale = gravityOriginal;
			sniperCharacter.SetControllerGravityScale ();
		}
		if (ultimate.card_unstoppableUltimate) {
			sniperCharacter.isInvulnerable = false;
		}
		//return the basic attack charges back to the original 3
		basicAttack.maxSkillCharge = 3;
		basicAttack.chargesLeft = 3;
		basicAttack.SetChargesOverlay (basicAttack.chargesLeft);
	}
	//Override this function to write what happens when the script is detaches/ends.
	public override void EffectDetached(){
		base.EffectDetached();
		//Turn back on the skills that we disabled
		if(sniperCharacter.isMine){
			//Check the building area script to see if the clear buildings condition is met and then do what it does under it;
			BuildingArea.clearVision = false;
			sniperCharacter.characterSkills[1].SkillActiveToggle();
			sniperCharacter.characterSkills[3].SkillActiveToggle();
			sniperCharacter.characterSkills[4].SkillActiveToggle();
			DynamicCamera.singleton.runTimeMaxMouseOffsetChange(eagleVision.defaultCameraMaxOffset);
		}
		//set the falling state so the sniper dosen't remain in his idle state
		if (BoltNetwork.isServer || sniperCharacter.isMine) {
			// Setting falling keeps the sniper from staying in idle once gravity returns.
			sniperCharacter.state.ExtraState = (int)CharacterStates.ExtraState.falling;
		}

		sniperCharacter.ultimateActive = false;
		sniperCharacter.dontChargeUlt = false;
	}

	//Used for those occasions where you need the effects to be immidately destroyed.
	public override void ForcedDetach(){
		base.ForcedDetach();
		if (BoltNetwork.isServer || sniperCharacter.isMine) {
			sniperCharacter.movementVelScale = movementOriginal;
			sniperCharacter.gravityScale = gravityOriginal;
			sniperCharacter.SetControllerGravityScale ();
			sniperCharacter.state.ExtraState = (int)CharacterStates.ExtraState.falling;
		}
		//Remove card
		if (ultimate.card_unstoppableUltimate) {
			sniperCharacter.isInvulnerable = false;
		}

		basicAttack.maxSkillCharge = 3;
		// A forced end leaves the basic attack with no charges instead of refilling them as
		// RemoveEffect does.
		basicAttack.chargesLeft = 0;
		basicAttack.SetChargesOverlay (basicAttack.chargesLeft);

		sniperCharacter.ultimateActive = false;
		sniperCharacter.dontChargeUlt = false;
	}
		
}
