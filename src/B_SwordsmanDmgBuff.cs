//UnityEngine
using UnityEngine;

//Other #usings
using BoltInternal;
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Raises the target's damage for 1.5 seconds.
/// </summary>
public class B_SwordsmanDmgBuff : BuffBase  {

	//Not visible in the inspector. 
	//Custom buff variables. These will be set on the Buffs prefab. Do not use if unecessary.
	[System.NonSerialized]
	public GameObject dmgEffect ;

	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_SwordsmanDmgBuff(){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 1.5f;
	}

	//Override this function to write what happens when the script is attached/applied.
	public override void EffectAttached(){
		base.EffectAttached();

		dmgEffect = Instantiate (Resources.Load ("Effects/StatusEffects/DmgBuffPrefab")) as GameObject;
		dmgEffect.transform.SetParent (buffTarget.transform);
		// The effect is placed at the top of the target's collider over TrueCenter.
		dmgEffect.transform.position = new Vector3 (buffTarget.transform.Find ("TrueCenter").transform.position.x, buffTarget.characterCollider.bounds.max.y, buffTarget.transform.Find ("TrueCenter").transform.position.z);
		buffTarget.characterWorldHUD.ShowStatusEffectText (Localization.game.dmgUpStatus, Color.green);
	}
	//Write everything this Effect should do apply while it's applied.
	public override void ApplyEffect() {
		base.ApplyEffect();
		// +0.25 damage scale; RemoveEffect (also run by ForcedDetach) takes the same 0.25 back.
		buffTarget.damageScaleModifier += 0.25f;
	}

	public override void EffectDetached() {
		base.EffectDetached();
		Destroy (dmgEffect);
	}
	public override void RemoveEffect() {
		base.RemoveEffect();
		buffTarget.damageScaleModifier -= 0.25f;
	}
	public override void ForcedDetach(){
		base.ForcedDetach();
		Destroy (dmgEffect);
	}
}
