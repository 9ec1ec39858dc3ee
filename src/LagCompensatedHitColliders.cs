/*
 * Finds which characters from a chosen list overlap the colliders on this object, using each
 * character's position rolled back by latency on the server or its current position on clients.
 * One of the SetCharacterListToCheck methods must run first to fill the list from the manager's
 * living characters. After that, every CheckForLagCompensatedHits call tests the remaining
 * entries. A hit character leaves the list, so it counts only once until the list is rebuilt.
 * Subclasses can skip characters or veto hits through the two virtual hooks.
 */
using UnityEngine;
using System.Collections.Generic;

public class LagCompensatedHitColliders : MonoBehaviour
{
	public static int HitQueueLayer = 30;
	public static int HitCheckLayer = 31;
	public static int HitChecklayerMask = 1 << LagCompensatedHitColliders.HitCheckLayer;

	public List<CharacterBase> charactersToCheck;

	private void Awake ()
	{
		// The object rests on the queue layer so that overlap checks run by other instances, which
		// mask only the check layer, can't see it.
		gameObject.layer = LagCompensatedHitColliders.HitQueueLayer;
	}

	public void SetCharacterListToCheck_Enemies (CharacterBase attacker)
	{
		this.charactersToCheck = new List<CharacterBase> ();

		// Each selection method replaces the list with a fresh one based on who is alive at the
		// time of the call.
		for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
			CharacterBase character = Manager.singleton.AliveCharacters [i];
			if (!character.isAllyTo(attacker)) {
				this.charactersToCheck.Add(character);
			}
		}
	}

	public void SetCharacterListToCheck_Allies (CharacterBase attacker)
	{
		this.charactersToCheck = new List<CharacterBase> ();
		
		for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
			CharacterBase character = Manager.singleton.AliveCharacters [i];
			if (character.isAllyTo(attacker)) {
				charactersToCheck.Add(character);
			}
		}
	}

	public void SetCharacterListToCheck_EveryoneExceptAttacker (CharacterBase attacker)
	{
		this.charactersToCheck = new List<CharacterBase> ();

		for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
			CharacterBase character = Manager.singleton.AliveCharacters [i];
			if (character != attacker) {
				charactersToCheck.Add(character);
			}
		}
	}

	public void SetCharacterListToCheck_EnemiesandSelf (CharacterBase attacker)
	{
		this.charactersToCheck = new List<CharacterBase> ();
		
		for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
			CharacterBase character = Manager.singleton.AliveCharacters [i];
			// Unlike the Enemies variant, the attacker itself is also kept.
			if (character == attacker || !character.isAllyTo(attacker)) {
				charactersToCheck.Add(character);
			}
		}
	}

	public void Clear ()
	{
		// After this, checks find nothing until a selection method is called again.
		this.charactersToCheck.Clear ();
	}

	public CharacterBase[] CheckForLagCompensatedHits (float latency)
	{	
		List<CharacterBase> charHits = new List<CharacterBase> ();
		// While checking, only this object sits on the masked layer, so the box overlap finds its
		// colliders and not those of other hit objects.
		gameObject.layer = LagCompensatedHitColliders.HitCheckLayer;

		for (int i = 0; i < charactersToCheck.Count; i++) {
			CharacterBase character = charactersToCheck [i];
					
			if (character != null) {
				if (IgnoreCharacter (character)) {
					// Untouchable characters are skipped but kept in the list, so they can still
					// be hit after that state ends.
					continue;
				}
				LagCompensationStates.CharacterState checkingState;
				if (BoltNetwork.isServer) {
					// The server rewinds to where the character was latency seconds ago; a null
					// state means no sample exists for that slot yet, and the character is skipped
					// for now.
					checkingState = character.lagCompensationStates.RetrieveLagCompensatedState (latency);
				} else {
					checkingState = new LagCompensationStates.CharacterState(character.characterCollider.bounds.center);
				}

				if (checkingState == null) {
					continue;
				}
						
				// The box uses the character's current collider size, placed at the rewound
				// centre.
				Collider2D col = Physics2D.OverlapBox (checkingState.colliderCenterPosition, character.characterCollider.bounds.size, 0, LagCompensatedHitColliders.HitChecklayerMask);

				if (col != null) {
					if (IgnoreHit(character, checkingState)) {
						continue;
					}
					charHits.Add (character);	
					// Removing the hit keeps each character to one hit per list setup; the i--
					// keeps the loop from skipping the next entry.
					charactersToCheck.RemoveAt (i);
					i--;
				}
			} else {
				// Characters destroyed since the list was built compare equal to null and are
				// pruned here.
				charactersToCheck.RemoveAt (i);
				i--;
			}
		}

		gameObject.layer = LagCompensatedHitColliders.HitQueueLayer;

		if (charHits.Count > 0) {
			return charHits.ToArray ();
		} else {
			// Callers must check for null, which means no hits, rather than an empty array.
			return null;
		}
	}

	protected virtual bool IgnoreCharacter (CharacterBase checkingCharacter)
	{
		return checkingCharacter.isUntouchable;
	}

	protected virtual bool IgnoreHit (CharacterBase checkingCharacter, LagCompensationStates.CharacterState characterState)
	{
		return false;
	}
}
