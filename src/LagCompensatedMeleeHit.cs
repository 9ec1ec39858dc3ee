/*
 * Melee version of the hit check. It drops any hit where a line from the attacker's centre to the
 * target's rolled-back collider centre crosses a collider in the uncrossable layer mask, so
 * attacks can't pass through that geometry. Configure must be called before checking, because the
 * attacker it stores is read in IgnoreHit. Configure returns this so it can be chained.
 */
using UnityEngine;

public class LagCompensatedMeleeHit : LagCompensatedHitColliders
{
	private CharacterBase _meleeAttacker;
	private int _uncrossableAttackLayerMask;
	
	public LagCompensatedMeleeHit Configure (CharacterBase meleeAttacker)
	{
		return Configure(meleeAttacker, MapInfo.singleton.GetCollisionMaskMeleeAttacks(meleeAttacker));
	}
	
	public LagCompensatedMeleeHit Configure (CharacterBase meleeAttacker, int uncrossableAttackLayerMask)
	{
		_meleeAttacker = meleeAttacker;
		_uncrossableAttackLayerMask = uncrossableAttackLayerMask;

		return this;
	}
	
	protected override bool IgnoreHit (CharacterBase checkingCharacter, LagCompensationStates.CharacterState characterState)
	{
		RaycastHit2D ray = Physics2D.Linecast(_meleeAttacker.characterCenter, characterState.colliderCenterPosition, _uncrossableAttackLayerMask);
		// RaycastHit2D converts to true when the linecast hit something, which vetoes the hit and
		// leaves the character in the list.
		return ray;
	}
}
