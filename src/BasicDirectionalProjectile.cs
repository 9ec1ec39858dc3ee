/*
 * A straight-flying projectile built on ProjectileController. It gets a fixed velocity once at
 * setup, moves by that velocity each network tick and adds up the distance it covers. It removes
 * itself once that distance passes maxTravelDistance or when it hits scenery. On the server, a
 * character hit deals damage, knockback and ultimate points, then broadcasts a removal. On the
 * client, a character hit destroys the projectile locally.
 */
using UnityEngine;
using Bolt;
using System;

public class BasicDirectionalProjectile : ProjectileController
{
	[NonSerialized]
	protected Vector2 projectileMovement;
	[NonSerialized]
	protected float distanceTraveled = 0;

	public GameObject hitEffect;
	public float knockbackDistance = 0f;

	/// <summary>
	/// Zero turns off the range limit.
	/// </summary>
	public float maxTravelDistance = 14f;
	public int damage = 1;
	public int ultimatePointsReward = 2;
	protected bool applyProjectileRotation = true;
	protected bool destroyProjectileOnCharacterHit = true;

	public virtual void SetDirectionalProjectile (float latency, CharacterBase projOwner, int uniqueID, Vector2 direction)
	{
		// SetProjectile must run first: it may scale projectileSpeed by the owner's velocity
		// modifier, and the velocity below is built from that scaled speed.
		SetProjectile (latency, projOwner, uniqueID);
		// Only the direction's angle matters, since its length is normalized away; a zero
		// direction gives a projectile that never moves.
		this.projectileMovement = direction.normalized * this.projectileSpeed;

		if (applyProjectileRotation) {
			float vectAngle = AuxiliarMethods.AngleVector (direction);
			transform.eulerAngles = new Vector3 (0, 0, vectAngle);
			//Check if its going towards the left side of the screen and flip the projectile if it is.
			if (vectAngle > 90 && vectAngle < 270) {
				// Flipping the Y scale keeps the sprite upright after rotating it by more than 90
				// degrees.
				transform.localScale = new Vector3 (1f, -1f, 1f);
			}
		}
	}

	public override void ProjectileBehaviour ()
	{
		base.ProjectileBehaviour ();
		// Example: speed 7 with a 1/60 s tick gives about 0.117 units per tick, so the default
		// 14-unit range runs out after about 120 ticks.
		Vector2 finalProjectileMovement = projectileMovement * BoltNetwork.frameDeltaTime;
		ProjectileDeltaMovement (finalProjectileMovement);
		distanceTraveled += finalProjectileMovement.magnitude;

		if (maxTravelDistance != 0f && distanceTraveled > maxTravelDistance) {
			MaxDistanceTraveled();
		}
	}

	protected virtual void MaxDistanceTraveled ()
	{
		DestroyProjectile ();
	}

	public override void PlayerHit_Server (CharacterBase[] hits)
	{
		base.PlayerHit_Server (hits);
		for (int i = 0; i < hits.Length; i++) {
			CharacterHitServer (hits [i]);
		}

		if (destroyProjectileOnCharacterHit) {
			Send_ProjectileCallToRemove ();
		}
	}

	protected virtual void CharacterHitServer (CharacterBase hit)
	{
		// Allies take no damage or knockback, yet the owner still earns ultimate points for
		// hitting them.
		if (!hit.isAllyTo (projectileOwner)) {
			if (damage != 0) {
				hit.DealDamage (projectileOwner, damage);
			}
			if (knockbackDistance != 0) {
				// Knockback follows the projectile's flight direction, not the line from the
				// projectile to the target.
				hit.AddKnockbackDistance (projectileMovement.normalized * knockbackDistance);
			}
		}
		if (ultimatePointsReward != 0) {
			projectileOwner.AddUltimatePoints (ultimatePointsReward);
		}
	}

	public override void PlayerHit_Client (CharacterBase[] hits)
	{
		base.PlayerHit_Client (hits);
		if (destroyProjectileOnCharacterHit) {
			// Only the owner's client collides with players, so only that client reaches this; it
			// removes its local copy at once instead of waiting for the server's removal event.
			DestroyProjectile ();
		}
	}

	public override void ProjectileCollisionEnter (RaycastHit2D hit)
	{
		base.ProjectileCollisionEnter (hit);
		DestroyProjectile ();
	}

	protected override void Destroyed ()
	{
		if (hitEffect != null) {
			// The effect is spawned before the base hook, at the projectile's last position and
			// rotation.
			Instantiate (hitEffect, this.transform.position, this.transform.rotation);
		}
		base.Destroyed ();
	}
}
