//UnityEngine
using UnityEngine;

//Other #usings
using Bolt;

//This file name should always be [ProjectileBase CLASS NAME].cs and must be in a "Scripts" folder somewhere in the project's Assets folder.
//Give any/every public variable or function a proper description using Xml syntax like these comments.

/// <summary>
/// Marks the character it hits with a shadow mark.
/// </summary>
public class P_Assassin_ShadowBolt : BasicDirectionalProjectile  {

	public P_Assassin_ShadowBolt(){
		onlyDestroyScript = false;
		collideWithPlayers = true;
		collideWithScenario = true;
		applyProjectileRotation = true;
		// Speed and range are both 14, so the bolt flies for at most about 1 second, deals no
		// damage and gives no ultimate points.
		projectileSpeed = 14f;
		maxTravelDistance = 14f;
		knockbackDistance = 0;
		damage = 0;
		ultimatePointsReward = 0;
	}
		
	//Set the projectile speed, damage, and other details.
	//[ProjectileOwner],[LagCompensation],[ID for hit detection confirmation],[Direction this projectile will go to];
		public override void SetDirectionalProjectile(float latency, CharacterBase projOwner, int uniqueID, Vector2 direction){
		base.SetDirectionalProjectile (latency, projOwner, uniqueID, direction);

	}

	//Action to perform when this projectile hits a character. Any Monobehaviour method can be called from bullet scripts.
	//ServerOnly refers to it only being applied/called from the server (the master version).
	protected override void CharacterHitServer(CharacterBase hit){
		base.CharacterHitServer (hit);
		// An existing mark is detached first so the new one starts fresh instead of stacking.
		if (hit.GetComponent<B_Assassin_ShadowMark> () != null) {
			hit.GetComponent<B_Assassin_ShadowMark> ().DetachBuff ();
		}
		hit.AddBuff <B_Assassin_ShadowMark>(projectileOwner);
	}
}
