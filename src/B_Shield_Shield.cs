/*
 * Gives the target a shield that absorbs one hit. On the server, attaching registers a
 * received-damage callback whose ShieldHit handler grants ultimate points, optionally adds an
 * on-hit benefit buff, and detaches the shield with reason enoughDamageTaken. Attaching also
 * stores the buff as the owner's shieldBuff and cuts the duration to 2 seconds when an on-hit card
 * is set. Normal detach plays the break animation and sound, forced detach destroys the effect,
 * and both unregister the callback on the server.
 */
using UnityEngine;
using Bolt;
using UdpKit;
using System;

public class B_Shield_Shield : BuffBase {
	GameObject shieldInstance;
	[NonSerialized] public SpriteRenderer mySR;
	[NonSerialized] public AudioClip shieldBreakSound;
	CharacterBase.ReceivedDamageCallBack damageCallback;
	AudioSource buffAudioSource;

	C_SHIELD charShield;

	public B_Shield_Shield (){
		positiveEffect = true;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 7f;
	}
	
	public override void EffectAttached () {
		base.EffectAttached ();
		charShield = buffOwner as C_SHIELD;
		shieldBreakSound = charShield.customSounds [8];
		charShield.shieldBuff = this;

		// Either the ally or the self shield skill having the card is enough; both components are
		// read, so both must exist on the owner.
		if (charShield.GetComponent<S_SHIELD_GiveAllyShield>().card_extraOnHitBenefit|| charShield.GetComponent<S_SHIELD_GiveSelfShield>().card_extraOnHitBenefit)
		{
			duration = 2f;
		}

		if (charShield.GetComponent<S_SHIELD_GiveAllyShield>().card_extraOnApplyBenefit||charShield.GetComponent<S_SHIELD_GiveSelfShield>().card_extraOnApplyBenefit)
		{
			buffTarget.AddBuff<B_Shield_ApplyBenefitsApply>(buffOwner);
		}
		shieldInstance = GameObject.Instantiate ((buffOwner as C_SHIELD).buffShieldEffectPrefab) as GameObject;
			shieldInstance.transform.position = buffTarget.transform.Find ("TrueCenter").transform.position;
			shieldInstance.transform.SetParent (buffTarget.transform);
			mySR = shieldInstance.GetComponent<SpriteRenderer> ();
			buffAudioSource = shieldInstance.GetComponent<AudioSource> ();
			buffAudioSource.PlayOneShot (buffOwner.customSounds [3]);
			
			if (BoltNetwork.isServer) {
				// The callback is kept in damageCallback so the same instance is removed on
				// detach.
				damageCallback = new CharacterBase.ReceivedDamageCallBack (100, true, ShieldHit);
				buffTarget.AddReceivedDamageCallback (damageCallback);
			}
	}
	
	public override void EffectDetached () {
		base.EffectDetached ();
		if (removeReason == EffectRemoveReason.enoughDamageTaken)
		{
			shieldInstance.GetComponent<Animator>().SetTrigger("break");
			SoundManager.PlayOneShotAudioFollowingTransform(buffTarget.transform, shieldBreakSound, 0.5f, SoundManager.MixerGroups.Player);
		} else
		{
			shieldInstance.GetComponent<Animator>().SetTrigger("break");
			SoundManager.PlayOneShotAudioFollowingTransform(buffTarget.transform, shieldBreakSound, 0.5f, SoundManager.MixerGroups.Player);
		}
		if (BoltNetwork.isServer) {
			buffTarget.RemoveReceivedDamageCallback (damageCallback);
		}
	}
	
	public override void EffectDetachedForced () {
		base.EffectDetachedForced ();
		if (shieldInstance != null) {
			GameObject.Destroy (shieldInstance);
		}
		if (BoltNetwork.isServer) {
			buffTarget.RemoveReceivedDamageCallback (damageCallback);
		}
	}

	public void ShieldHit (CharacterBase attacker)
	{
		if (charShield.GetComponent<S_SHIELD_GiveAllyShield>().card_extraOnHitBenefit || charShield.GetComponent<S_SHIELD_GiveSelfShield>().card_extraOnHitBenefit)
		{
			buffTarget.AddBuff<B_Shield_ApplyBenefitsHit>(buffOwner);
		}
		// Each absorbed hit gives the owner 5 ultimate points before the shield detaches.
		buffOwner.AddUltimatePoints(5);
		DetachBuff(EffectRemoveReason.enoughDamageTaken);
	}
}
