//UnityEngine
using UnityEngine;

//Other #usings
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using XML syntax like these comments.

/// <summary>
/// Applies SHADOWMARK to a target.
/// </summary>
public class B_Assassin_UltShadowMark : B_Assassin_ShadowMark  {

	//VISIBLE IN THE INSPECTOR
	//Custom buff variables. These will be set on the Buffs prefab. Do not use if unecessary.
	public GameObject ultVisualDistort;

	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_Assassin_UltShadowMark(){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 7f;
	}

	public override void V_Update () {
		// The base mark's tick deals the damage: 2 each time its timer passes 1 second on the
		// server, so the 7 second mark deals about 6 ticks.
		base.V_Update ();

		//Mirror to face correct way
		if (buffTarget.transform.localScale.x == 1) {
			shadowMarkTop.transform.localScale = Vector3.one;
			shadowMarkBtm.transform.localScale = Vector3.one;
		} else {
			shadowMarkTop.transform.localScale = new Vector3(-1,1,1);
			shadowMarkBtm.transform.localScale = new Vector3(-1,1,1);

		}

	}
	//Override this function to write what happens when the script is attached/applied.
	public override void EffectAttached(){
		//Called for Server, or Client if the owner
		if (BoltNetwork.isServer || buffOwner.isMine) {
			shadowMarkSkill = buffOwner.FindSkill<S_Assassin_ShadowMark>();
			shadowMarkSkill.ShadownMarkAttached (this);  //run skill script version of this script which is how the skill gets the charge to regain on death
			if(shadowMarkSkill.card_ShadowMarkCharges){
				// Duration changes are applied on attach only, so they have no effect if read
				// before this runs. With both cards: 7 + 1 - 1.9 = 6.1 seconds.
				duration ++;
			}
			//If the card is equipped decrease the duration 
			if(((C_Assassin)buffOwner).GetComponent<S_Assassin_Ultimate>().card_MarkUltimate){
				duration -= 1.9f;
			}
		}

		// The vision distortion is only created for the marked player's own client, and it is
		// destroyed under the same check.
		if (buffTarget.isMine) {
			//spawn in the vision distortion
			if(((C_Assassin)buffOwner).GetComponent<S_Assassin_Ultimate>().card_MarkUltimate){
				ultVisualDistort = Instantiate(((C_Assassin)buffOwner).UltVisualDistortionPrefab);
			}else{
				ultVisualDistort = Instantiate(((C_Assassin)buffOwner).VisualDistortionPrefab);
			}
			ultVisualDistort.transform.SetParent (buffTarget.transform);
			ultVisualDistort.transform.position = buffTarget.GetComponent<BoxCollider2D> ().bounds.center;

		}
		buffTarget.characterWorldHUD.ShowStatusEffectText (Localization.game.blindedStatus, Color.red);
		// The mark sprites are placed before parenting so their world positions are set, then they
		// follow the target.
		shadowMarkTop = Instantiate (((C_Assassin)buffOwner).ShadowMarkTopPrefab);
		shadowMarkBtm = Instantiate (((C_Assassin)buffOwner).ShadowMarkBtmPrefab);
		shadowMarkTop.transform.position = new Vector2 (buffTarget.transform.position.x, buffTarget.transform.position.y + 0.25f);
		shadowMarkTop.transform.SetParent(buffTarget.transform);
		shadowMarkBtm.transform.position = new Vector2 (buffTarget.transform.position.x, buffTarget.transform.position.y - 0.05f);
		shadowMarkBtm.transform.SetParent(buffTarget.transform);
		shadowMarkTop.GetComponent<SpriteRenderer>().color = new Color32(251,0,255,255); //PURPLEE!!
		shadowMarkBtm.GetComponent<SpriteRenderer>().color = new Color32(251,0,255,255); //PURPLEE!!
	}

	//Override this function to write what happens when the script is detaches/ends.
	public override void EffectDetached(){

		//Called for Server, or Client if the owner
		if (shadowMarkSkill != null) {
			shadowMarkSkill.ShadownMarkDetached (this);  //run skill script version of this script which is how the skill gets the charge to regain on death
		}



		//destroying world space assets
		Destroy (shadowMarkTop);
		Destroy (shadowMarkBtm);

		//destroying UI assets
		if (buffTarget.isMine) {
			Destroy (ultVisualDistort);

		}

	}

	//Used for those occasions where you need the effects to be immidately destroyed.
	public override void EffectDetachedForced(){
		base.EffectDetachedForced();
	}

}
