//UnityEngine
using UnityEngine;

//Other #usings
using Bolt;

//This file name should always be [BuffBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Checks for a wall hit after a knockback and then damages and stuns the target.
/// </summary>
public class B_Nightmare_KnockbackStunCheck : BuffBase  {

	public GameObject hitWallEffect;
	C_Nightmare nightmareCharacter;
	//VISIBLE IN THE INSPECTOR
	//Custom buff variables. These will be set on the Buffs prefab. Do not use if unecessary.
	public bool activated;
	int skillDamage = 10;
	//Called when this BuffBase.CS is created. Works basically as Awake() would but for buff scripts.
	public B_Nightmare_KnockbackStunCheck(){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 0.5f;
	}
	public override void V_Update () {
		base.V_Update ();
			// Wall checks run only on the server and stop after the first stun, because activated
			// is then set.
			if (!activated && BoltNetwork.isServer) {
				checkWallCollisions (buffTarget);
			}
	}
	//Doing some damage, a stun, and certain ult things that do things if your ulted on wall
	//Override this function to write what happens when the script is attached/applied.
	public override void EffectAttached(){
		base.EffectAttached();
		S_Nightmare_BasicAttack basic = (buffOwner as C_Nightmare).FindSkill<S_Nightmare_BasicAttack> ();
		if (basic.card_RecklessDashStun) {
			// With the card the wall hit deals 12 instead of 10.
			skillDamage = 12;
		}
		nightmareCharacter = buffOwner as C_Nightmare;
		// The knockback effect is left at the target's position and is not parented.
		hitWallEffect = Instantiate (Resources.Load ("Effects/Nightmare/NightmareKnockbackEffect")) as GameObject;
		hitWallEffect.transform.position = buffTarget.transform.Find ("TrueCenter").transform.position;
	}

	//Override this function to write what happens when the script is detaches/ends.
	public override void EffectDetached(){
		base.EffectDetached();
	}

	//Used for those occasions where you need the effects to be immidately destroyed.
	public override void EffectDetachedForced(){
		base.EffectDetachedForced();
	}
	public void checkWallCollisions(CharacterBase target){
		if (BoltNetwork.isServer) {
			// A target already rooted by the ultimate can be stunned even when its
			// canBeNightmareStunned flag is off.
			if ((target.canBeNightmareStunned)||(target.FindBuff<B_NightmareUltRoot>()!=null)) {
				// The flag is cleared so the same target is not stunned again from this flag.
				target.canBeNightmareStunned = false;
				target.DealDamage (buffOwner, skillDamage, true, true);
				target.AddBuff<B_NightmareWallStun> (nightmareCharacter);
				duration = 0;
				// After a hit, the check buff's duration becomes 5 seconds.
				duration = 5f;
				activated = true;
			}
		}
	}
}
