//UnityEngine
using UnityEngine;

//Other #usings
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Applies a slow for 3 seconds.
/// </summary>
public class B_Assassin_WraithFormSlow : BuffBase  {

	//Not visible in the inspector. 
	[System.NonSerialized]
	public float slowAmt = 0.3f;
	
	//VISIBLE IN THE INSPECTOR
	//Custom buff variables. These will be set on the Buffs prefab. Do not use if unecessary.
	public GameObject slowEffect;

	//Internal.
	private float actualAmtSlowed;

	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_Assassin_WraithFormSlow(){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 3f;
	}

	//Override this function to write what happens when the script is attached/applied.
	public override void EffectAttached(){
		base.EffectAttached();

		//Nothing attached here but the default buff particle. We gotta attach the slow one.
		slowEffect = Instantiate (Resources.Load ("Effects/StatusEffects/SlowEffect")) as GameObject;
		slowEffect.transform.SetParent(buffTarget.transform);
		slowEffect.transform.localScale = Vector3.one;
		// The slow visual sits 0.35 above the collider's centre and is parented so it follows the
		// target.
		slowEffect.transform.position = new Vector2 (buffTarget.transform.position.x, buffTarget.characterCollider.bounds.center.y + 0.35f);

		buffTarget.characterWorldHUD.ShowStatusEffectText (Localization.game.slowedStatus, Color.red);
	}
		
	//Write everything this Effect should do apply while it's applied.
	public override void ApplyEffect(){
		
		//Example: lowers enemy movement by amount of slow
		if (buffTarget.movementVelScale >= slowAmt) {
			buffTarget.movementVelScale -= slowAmt;
			actualAmtSlowed = slowAmt;

		} else {
			// When the target's scale is below slowAmt, only the remaining amount is taken and
			// stored so RemoveEffect restores what was really removed. Example: 0.2 with slowAmt
			// 0.3 stores 0.2.
			actualAmtSlowed = buffTarget.movementVelScale;
			buffTarget.movementVelScale = 0;
		}
	}

	public override void RemoveEffect() {
		// Gives back what ApplyEffect took: the full slowAmt, or less (0 on a target already at 0).
		buffTarget.movementVelScale += actualAmtSlowed;
	}

	//Override this function to write what happens when the script is detaches/ends.
	public override void EffectDetached(){
		base.EffectDetached();

		//Custom.
		if (slowEffect.GetComponent<Animator> () != null) {
			// The exit animation is triggered, but the object is not destroyed here.
			slowEffect.GetComponent<Animator> ().SetTrigger ("Exit");
		}
	}

	//Used for those occasions where you need the effects to be immidately destroyed.
	public override void EffectDetachedForced(){
		base.EffectDetachedForced();
		if (slowEffect.GetComponent<Animator> () != null) {
			slowEffect.GetComponent<Animator> ().SetTrigger ("Exit");
		}
	}
}
