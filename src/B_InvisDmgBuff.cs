//UnityEngine
using UnityEngine;

//Other #usings
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Raises the target's damage for 4 seconds.
/// </summary>
public class B_InvisDmgBuff : BuffBase  {

	//Not visible in the inspector. 
	//Custom buff variables. These will be set on the Buffs prefab. Do not use if unecessary.
	[System.NonSerialized]
	public GameObject dmgEffect ;
	[System.NonSerialized]
	public float dmgUpAmt = 1.2f;

	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_InvisDmgBuff(){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 4f;
	}

	//Override this function to write what happens when the script is attached/applied.
	public override void EffectAttached(){
		base.EffectAttached();
		//Card
		if(buffOwner.GetComponent<S_Assassin_Invisible>().card_RemoveInvisExitTime){
			// With the card the multiplier added becomes 1.2 - 0.4 = 0.8.
			dmgUpAmt -= 0.4f;
		}
		dmgEffect = Instantiate (Resources.Load ("Effects/StatusEffects/DmgBuffPrefab")) as GameObject;
		dmgEffect.transform.SetParent (buffTarget.transform);
		// The effect sits 0.3 above the target's TrueCenter child, which must exist or Find
		// returns null.
		dmgEffect.transform.position = new Vector3 (buffTarget.transform.Find ("TrueCenter").transform.position.x, buffTarget.transform.Find ("TrueCenter").transform.position.y + 0.3f, buffTarget.transform.Find ("TrueCenter").transform.position.z);
		buffTarget.characterWorldHUD.ShowStatusEffectText (Localization.game.dmgUpStatus, Color.green);
	}
	//Write everything this Effect should do apply while it's applied.
	public override void ApplyEffect() {
		base.ApplyEffect();
		// RemoveEffect (also run by ForcedDetach) subtracts the same dmgUpAmt, so dmgUpAmt must not
		// change while the buff is applied.
		buffTarget.damageScaleModifier += dmgUpAmt;
	}

	public override void EffectDetached() {
		base.EffectDetached();
		Destroy (dmgEffect);
	}
	public override void RemoveEffect() {
		base.RemoveEffect();
		buffTarget.damageScaleModifier -= dmgUpAmt;
	}
	public override void EffectDetachedForced(){
		base.EffectDetachedForced();
		Destroy (dmgEffect);
	}
}
