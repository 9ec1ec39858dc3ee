//UnityEngine
using UnityEngine;

//Other #usings
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Roots and silences the target for 1 second.
/// </summary>
public class B_NightmareWallRoot : BuffBase  {

	//VISIBLE IN THE INSPECTOR
	//Custom buff variables. These will be set on the Buffs prefab. Do not use if unecessary.
	public GameObject rootEffect;

	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_NightmareWallRoot(){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 1f;
	}

	//Override this function to write what happens when the script is attached/applied.
	float originalMoveScale = 1;
	float originalJumpScale = 1;
	public override void EffectAttached(){
		base.EffectAttached();
		// The pre-root values are captured first so RemoveEffect can write them back.
		originalJumpScale = buffTarget.jumpVel;
		originalMoveScale = buffTarget.movementVelScale;
		// The wall root also silences the target, applied by the same owner.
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
		
		buffTarget.movementVelScale = 0;
		buffTarget.jumpVel = 0;
	}

	public override void RemoveEffect() {
		// Values are written back directly, so other changes to these values during the 1 second
		// root are lost.
		buffTarget.movementVelScale = originalMoveScale;
		buffTarget.jumpVel = originalJumpScale;
	}

	//Override this function to write what happens when the script is detaches/ends.
	public override void EffectDetached(){
		base.EffectDetached();

		if (rootEffect.GetComponent<Animator> () != null) {
			rootEffect.GetComponent<Animator> ().SetTrigger ("Exit");
		}
	}

	//Used for those occasions where you need the effects to be immidately destroyed.
	public override void EffectDetachedForced(){
		base.EffectDetachedForced();
		// A forced end destroys the visual at once instead of letting the exit animation play.
		Destroy (rootEffect);
	}

}
