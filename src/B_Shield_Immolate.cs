/*
 * Runs a damaging aura around the owning character while the buff is attached. Attaching spawns
 * the aura effect on the target at its TrueCenter child and picks damage values from the toggle
 * skill's card flag. On the server, V_Update counts down a burst timer; each burst finds
 * characters around the aura's collider and damages every living non-ally. It also damages the
 * owner when self damage is set. Detaching triggers the effect's Exit animation, and a normal
 * detach also stops the skill's HUD effects.
 */
using System.Collections.Generic;
using UnityEngine;
using Bolt;
using System;

public class B_Shield_Immolate : BuffBase {

	GameObject immolateInstance;
	[NonSerialized] S_Shield_ToggleImmolate immolateSkill;
	/// <summary>
	/// Counts down to the next burst and starts at 0.5, so the first burst lands half a second
	/// after attach; after each burst it is reset from originalTimeTilBurst.
	/// </summary>
	float timeTilBurst = 0.5f;
	[NonSerialized] public float originalTimeTilBurst = 0.5f;
	[NonSerialized] public CircleCollider2D colliderBox;
	[NonSerialized] public int damagePerTick = 4;
	/// <summary>
	/// Stays 0 unless the self-damage card is set, which makes it 1 and raises damagePerTick from 4
	/// to 6.
	/// </summary>
	[NonSerialized] public int selfDamagePerTick;

	public B_Shield_Immolate(){
		positiveEffect = true;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 0;
	}

	public override void V_Update ()
	{
		base.V_Update ();
		// Only the server counts down and deals damage, so clients never apply burst damage
		// themselves.
		if (BoltNetwork.isServer) {
			timeTilBurst -= Time.deltaTime;
			if (timeTilBurst <= 0) {
				immolateHits (checkPlayershit ());
				if (selfDamagePerTick != 0)
				{
					buffOwner.DealDamage(buffOwner, selfDamagePerTick, false, false);
				}
				timeTilBurst = originalTimeTilBurst;
			}
		}
	}

	public override void EffectAttached ()
	{
		base.EffectAttached ();
		immolateSkill = (buffOwner as C_SHIELD).GetComponent<S_Shield_ToggleImmolate> ();
		immolateInstance = GameObject.Instantiate((buffOwner as C_SHIELD).buffImmolatePrefab) as GameObject;
		colliderBox = immolateInstance.GetComponent<CircleCollider2D> ();
		immolateInstance.transform.SetParent (buffTarget.transform);
		immolateInstance.transform.position = buffTarget.gameObject.transform.Find ("TrueCenter").transform.position;
		if (immolateSkill.card_ImmoSelfDamage == true)
		{
			damagePerTick = 6;
			selfDamagePerTick = 1;
		}

		if (immolateSkill.skillHud != null)
		{
			immolateSkill.skillHud.SkillToggleEffect();
		}
	}

	void immolateHits (List<CharacterBase> hits)
	{
		if (hits != null) {
			for (int i = 0; i < hits.Count; i++) {
				if (!hits [i].state.Dead) {
					hits[i].DealDamage(buffOwner, damagePerTick, true, false);
					// Each living enemy hit gives the owner one ultimate point, so a burst on
					// three enemies gives three.
					buffOwner.AddUltimatePoints (1);
				}
			}
		}
	}

	public List<CharacterBase> checkPlayershit ()
	{
			// Radius 2.5 with zero distance makes the cast a plain overlap test around the aura
			// centre, on the player layer only.
			RaycastHit2D[] hits = Physics2D.CircleCastAll (colliderBox.bounds.center, 2.5f, Vector2.up, 0, MapInfo.playerLayerMask);
			List<CharacterBase> hitChars = new List<CharacterBase> ();

			foreach (RaycastHit2D hit in hits) {
				CharacterBase character = hit.collider.gameObject.GetComponent<CharacterBase> ();
				if (character != null) {
					if (!character.isAllyTo(buffOwner))
					{
					hitChars.Add (character);
				}
				}
			}
			
			return hitChars;
	}

	public override void EffectDetached ()
	{
		base.EffectDetached ();
		if (immolateInstance != null)
		{
			immolateInstance.GetComponent<Animator>().SetTrigger("Exit");
		}
		if (immolateSkill.skillHud != null)
		{
			immolateSkill.skillHud.StopEffects();
		}
	}

	public override void EffectDetachedForced ()
	{
		base.EffectDetachedForced ();
		if (immolateInstance != null)
		{
			immolateInstance.GetComponent<Animator>().SetTrigger("Exit");
		}
	}
}
