/*
 * Makes the target invulnerable for 3 seconds. Attaching spawns the owner's shield effect as a
 * child of the target, plays the owner's fourth custom sound and sets isInvulnerable. Both normal
 * and forced detach destroy the effect and clear the flag.
 */
using UnityEngine;
using Bolt;
using UdpKit;
using System;

public class B_Shield_NormalShield : BuffBase {
	GameObject shieldInstance;
	[NonSerialized] public SpriteRenderer mySR;
	[NonSerialized] public AudioClip shieldBreakSound;
	CharacterBase.ReceivedDamageCallBack damageCallback;
	AudioSource buffAudioSource;

	C_SHIELD charShield;

	public B_Shield_NormalShield (){
		positiveEffect = true;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		// Lasts 3 seconds, against 6 for the ultimate shield and 7 for B_Shield_Shield.
		duration = 3f;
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
			// Set last, after the effect is built; any detach sets it back to false rather than
			// restoring an earlier value.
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
