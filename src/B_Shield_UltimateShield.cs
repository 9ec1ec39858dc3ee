/*
 * Makes the target invulnerable for 6 seconds. Attaching spawns the owner's shield effect at the
 * target's position as its child, plays the owner's fourth custom sound and sets isInvulnerable.
 * Either kind of detach destroys the effect and clears the flag.
 */
using UnityEngine;
using Bolt;
using UdpKit;
using System;

public class B_Shield_UltimateShield : BuffBase {
	GameObject shieldInstance;
	[NonSerialized] public SpriteRenderer mySR;
	[NonSerialized] public AudioClip shieldBreakSound;
	CharacterBase.ReceivedDamageCallBack damageCallback;
	AudioSource buffAudioSource;

	C_SHIELD charShield;

	public B_Shield_UltimateShield (){
		positiveEffect = true;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 6f;
	}
	
	public override void EffectAttached () {
		base.EffectAttached ();
			charShield = buffOwner as C_SHIELD;
			
			shieldInstance = GameObject.Instantiate ((buffOwner as C_SHIELD).buffShieldEffectPrefab) as GameObject;
			shieldInstance.transform.position = buffTarget.transform.position;
			shieldInstance.transform.SetParent (buffTarget.transform);
			mySR = shieldInstance.GetComponent<SpriteRenderer> ();
			buffAudioSource = shieldInstance.GetComponent<AudioSource> ();
			buffAudioSource.PlayOneShot (buffOwner.customSounds [3]);
			
			// Any detach sets the flag to false outright, so it is cleared even while another
			// source sharing this flag still applies.
			buffTarget.isInvulnerable = true;
	}
	
	public override void EffectDetached () {
		base.EffectDetached ();
		if (shieldInstance != null) {
			GameObject.Destroy (shieldInstance);
		}
		buffTarget.isInvulnerable = false;
	}
	
	public override void EffectDetachedForced () {
		base.EffectDetachedForced ();
		if (shieldInstance != null) {
			GameObject.Destroy (shieldInstance);
		}
		
		buffTarget.isInvulnerable = false;
	}
}
