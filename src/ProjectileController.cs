/*
 * The base for moving projectiles. SetProjectile registers the projectile with the manager, picks
 * its scenery collision mask and applies speed modifiers. Start adds a lag-compensated hit checker
 * aimed at the owner's enemies, but only on peers where the projectile collides with players.
 * Subclasses move it each physics step through ProjectileDeltaMovement. That method sweeps the
 * collider against scenery, moves the projectile, reports character hits to the server or client
 * hook, and then reports any scenery hit. Removal is broadcast by the server and ends in
 * DestroyProjectile on each peer.
 */
using System;
using System.Collections.Generic;
using Bolt;
using UnityEngine;

public class ProjectileController : MonoBehaviour
{
	public AudioClip[] hitConfirmSounds;
	/// <summary>
	/// Unique ID of a projectile the controlling client predicts locally; no server ID matches it.
	/// </summary>
	public const int localProjectile = -2;
	public float projectileSpeed = 7f;

	[NonSerialized]
	public int removeReasonID;
	[NonSerialized]
	public CircleCollider2D circleCollider;
	[NonSerialized]
	public BoxCollider2D boxCollider;
	[NonSerialized]
	public CharacterBase projectileOwner;
	[NonSerialized]
	protected LagCompensatedHitColliders lagCompensatedHit;
	[NonSerialized]
	public bool onlyDestroyScript;
	[NonSerialized]
	public bool affectedByVelScale;
	[NonSerialized]
	private bool isBox;
	[NonSerialized]
	private LayerMask scenarioCollisionLayerMask;
	[NonSerialized]
	public float latencyAtStart = -100;
	[NonSerialized]
	public int projectileUniqueID = -1;
	[NonSerialized]
	public bool collideWithPlayers = true;
	[NonSerialized]
	public bool collideWithScenario = true;
	
	public virtual void Awake ()
	{
		this.circleCollider = gameObject.GetComponent<CircleCollider2D> ();
		// A circle collider takes precedence; otherwise a box collider is required, and its
		// absence is only logged.
		if (this.circleCollider != null) {
			this.isBox = false;
		} else {
			this.boxCollider = gameObject.GetComponent<BoxCollider2D> ();
			this.isBox = true;
			if (this.boxCollider == null) {
				Debug.LogError ("Error");
			}
		}
	}
	
	public virtual void SetProjectile (float latency, CharacterBase projOwner, int uniqueID)
	{
		this.latencyAtStart = latency;
		this.projectileOwner = projOwner;
		this.projectileUniqueID = uniqueID;
		
		Manager.singleton.createdProjectiles.Add (this);
		this.scenarioCollisionLayerMask = GetProjectileCollisionLayerMask ();

		// On a client, only the owner's own projectiles test against players; other clients'
		// copies just fly and hit scenery.
		if (!BoltNetwork.isServer && !this.projectileOwner.isMine) {
			collideWithPlayers = false;
		}

		SetProjectileModifiers ();
	}

	public virtual void Start ()
	{
		// collideWithPlayers has to be settled before Start runs, since the checker is added only
		// here.
		if (collideWithPlayers) {
			this.lagCompensatedHit = gameObject.AddComponent<LagCompensatedHitColliders> ();
			SetLagCompensatedCollider ();
		}
	}

	public virtual void ProjectileDeltaMovement (Vector2 movement)
	{
		RaycastHit2D hit;
		if (collideWithScenario) {
			if (this.isBox) {
				// The box cast uses the collider's Z rotation so rotated projectiles sweep their
				// true shape.
				hit = Physics2D.BoxCast (this.boxCollider.bounds.center, this.boxCollider.bounds.size, this.boxCollider.transform.eulerAngles.z, movement, movement.magnitude, this.scenarioCollisionLayerMask);
			} else {
				hit = Physics2D.CircleCast (this.circleCollider.bounds.center, this.circleCollider.radius, movement, movement.magnitude, this.scenarioCollisionLayerMask);
			}
		} else {
			// A default hit has no collider, so the code below treats it as a clear path.
			hit = new RaycastHit2D();
		}
	
		Vector3 vect = movement;
		if (hit.collider == null) {
			transform.position += vect;
		} else {
			// Example: a 0.2-unit step that hits a wall halfway (fraction 0.5) moves only 0.1.
			transform.position += vect * hit.fraction;
		}
		if (collideWithPlayers) {
			// Characters are checked after the move but before the scenery callback, so one
			// touched on the same step as a wall hit is still reported.
			CharacterBase[] charHits = this.lagCompensatedHit.CheckForLagCompensatedHits (this.latencyAtStart);
			if (charHits != null) {
				if (BoltNetwork.isServer) {
					this.PlayerHit_Server (charHits);
				} else {
					this.PlayerHit_Client (charHits);
				}
			}
		}
		if (hit.collider != null) {
			this.ProjectileCollisionEnter (hit);
		}
	}

	private void FixedUpdate ()
	{
		this.ProjectileBehaviour ();
	}

	public virtual void ProjectileBehaviour ()
	{
	}

	public virtual void ProjectileCollisionEnter (RaycastHit2D hit)
	{
	}

	public virtual void PlayerHit_Server (CharacterBase[] hits)
	{
		if (projectileOwner.isMine && hitConfirmSounds != null) {
			for (int i = 0; i < hits.Length; i++) {
				CharacterBase hit = hits [i];
				if (hit.state.HealthRemaining <= 0) {
					// The owner's confirm sound uses clip 1 for a target at zero health or less
					// and clip 0 otherwise, so a non-null array needs at least two clips.
					projectileOwner.effectsAudioSource.PlayOneShot (hitConfirmSounds [1]);
				} else {
					projectileOwner.effectsAudioSource.PlayOneShot (hitConfirmSounds [0]);
				}
			}
		}
	}

	public virtual void PlayerHit_Client (CharacterBase[] hits)
	{
	}
	
	protected virtual int GetProjectileCollisionLayerMask ()
	{
		return MapInfo.singleton.GetCollisionsMaskProjectile (projectileOwner);
	}

	protected virtual void SetLagCompensatedCollider ()
	{
		this.lagCompensatedHit.SetCharacterListToCheck_Enemies (projectileOwner);
	}

	public void Received_ProjectileCallToRemove ()
	{
		Received_ProjectileCallToRemove (0);
	}

	public virtual void Received_ProjectileCallToRemove (int rReason)
	{
		removeReasonID = rReason;
		DestroyProjectile ();
	}

	public void Send_ProjectileCallToRemove ()
	{
		Send_ProjectileCallToRemove (0);
	}

	public virtual void Send_ProjectileCallToRemove (int rReason)
	{
		// Only the server broadcasts removal; on clients this does nothing.
		if (BoltNetwork.isServer) {
			var removeProj = RemoveProjectileEvent.Create (GlobalTargets.Everyone);
			removeProj.projectileUniqueID = this.projectileUniqueID;
			removeProj.projectileRemoveReason = rReason;
			removeProj.Send ();
		}
	}

	public virtual void DestroyProjectile ()
	{
		// The projectile leaves the manager's list and runs the Destroyed hook before being
		// destroyed.
		Manager.singleton.createdProjectiles.Remove (this);
		Destroyed ();
		// onlyDestroyScript removes just this component, leaving the object and its visuals in the
		// scene.
		if (onlyDestroyScript) {
			Destroy (this);
		} else {
			Destroy (gameObject);
		}
	}

	protected virtual void Destroyed ()
	{

	}

	public virtual void SetProjectileModifiers ()
	{
		if (affectedByVelScale) {
			// Runs inside SetProjectile, so subclasses that build a velocity after calling
			// SetProjectile see the scaled speed.
			projectileSpeed *= projectileOwner.projVelocityScale;
		}
	}
}
