//UnityEngine
using UnityEngine;

//Other #usings
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Applies a slow for 2 seconds.
/// </summary>
public class B_Assassin_ShadowSwitchSlow : BuffBase  {
	
	//Not visible in the inspector. 
	[System.NonSerialized]
	public float slowAmt = 0.4f;
	
	//VISIBLE IN THE INSPECTOR
	//Custom buff variables. These will be set on the Buffs prefab. Do not use if unecessary.
	public GameObject slowEffect;

	//Internal.
	private float actualAmtSlowed;

	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_Assassin_ShadowSwitchSlow(){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 2f;
	}

	//Override this function to write what happens when the script is attached/applied.
	public override void EffectAttached(){
		base.EffectAttached();

		//Nothing attached here but the default buff particle. We gotta attach the slow one.
		slowEffect = Instantiate (Resources.Load ("Effects/StatusEffects/SlowEffect")) as GameObject;
		// Parenting to the target keeps the slow visual following the fighter, and localScale is
		// reset after parenting so the target's scale does not shrink or flip it.
		slowEffect.transform.SetParent(buffTarget.transform);
		slowEffect.transform.localScale = Vector3.one;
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
			// When the target's scale is below slowAmt, only what was left is taken and recorded,
			// so RemoveEffect gives back that amount instead of the full slow. Example: scale 0.25
			// with slowAmt 0.4 records 0.25 and sets 0.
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
			// The visual is only told to play its exit; it is not destroyed here.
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
