//UnityEngine
using UnityEngine;

//Other #usings
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Roots and silences the target for 4 seconds.
/// </summary>
public class B_NightmareUltRoot : BuffBase  {

	//VISIBLE IN THE INSPECTOR
	//Custom buff variables. These will be set on the Buffs prefab. Do not use if unecessary.
	public GameObject rootEffect;

	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_NightmareUltRoot(){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 4f;
	}

	//Override this function to write what happens when the script is attached/applied.
	float originalMoveScale = 1;
	float originalJumpScale = 1;
	S_Nightmare_Ultimate ultimate;
	public override void EffectAttached(){
		base.EffectAttached();
		// The starting values are stored before the root zeroes them, and RemoveEffect puts them
		// back as absolute values.
		ultimate = buffOwner.FindSkill<S_Nightmare_Ultimate> ();
		originalJumpScale = buffTarget.jumpVel;
		originalMoveScale = buffTarget.movementVelScale;
		// The root also applies a skill silence from the same owner.
		buffTarget.AddBuff<B_SkillSilence> (buffOwner);
		//get the visual effects started
		rootEffect = Instantiate (Resources.Load ("Effects/StatusEffects/RootEffect")) as GameObject;
		rootEffect.transform.SetParent(buffTarget.transform);
		rootEffect.transform.localScale = Vector3.one;
		rootEffect.transform.position = buffTarget.transform.Find ("TrueCenter").transform.position;

		buffTarget.characterWorldHUD.ShowStatusEffectText (Localization.game.rootedStatus, Color.red);
	}
		
	//Write everything this Effect should do apply while it's applied.
	public override void ApplyEffect(){

		// The card adds +0.5 damage scale on the target while rooted, and the same check removes
		// it in RemoveEffect.
		if (ultimate.card_RootUltimate) {
			buffTarget.damageScaleModifier += 0.5f;
		}

		buffTarget.movementVelScale = 0;
		buffTarget.jumpVel = 0;
	}

	public override void RemoveEffect() {
		// Values are restored, not added back, so changes made by other effects during the root
		// are overwritten.
		buffTarget.movementVelScale = originalMoveScale;
		buffTarget.jumpVel = originalJumpScale;
		if (ultimate.card_RootUltimate) {
			buffTarget.damageScaleModifier -= 0.5f;
		}
	}

	//Override this function to write what happens when the script is detaches/ends.
	public override void EffectDetached(){
		base.EffectDetached();

		// The exit animation is triggered but the object is not destroyed here.
		if (rootEffect.GetComponent<Animator> () != null) {
			rootEffect.GetComponent<Animator> ().SetTrigger ("Exit");
		}
	}

	//Used for those occasions where you need the effects to be immidately destroyed.
	public override void EffectDetachedForced(){
		base.EffectDetachedForced();

		if (rootEffect.GetComponent<Animator> () != null) {
			rootEffect.GetComponent<Animator> ().SetTrigger ("Exit");
		}
	}


}
