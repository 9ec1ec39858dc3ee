/*
 * A dash attack. For frames 2 to 27 of its 30-frame cast it pushes the character horizontally in
 * the direction it faces, ignoring gravity, with the character invulnerable. Only the server
 * checks hits, with a lag-compensated checker added to vortexHitCollider; clients destroy that
 * object when the skill is attached. Each enemy is damaged at most once per cast, because a hit
 * removes it from the checker's list. Finishing or cancelling the cast ends invulnerability and
 * empties the list. Every peer shows a blue trail during the cast.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Bolt;
using UdpKit;

public class S_Vortex : SkillSelfCast
{
	public GameObject vortexHitCollider;
	[System.NonSerialized]
	public bool card_DashKnockMinistun;
	[System.NonSerialized]
	public int dir;
	[System.NonSerialized]
	public LagCompensatedHitColliders hitCollider;
	[System.NonSerialized]
	public int dashSpeed = 18;
	[System.NonSerialized]
	private TrailEffect trailEffectorDash;
	public override void Configure ()
	{
		base.Configure ();
		this.isMeleeAttack = true;
		this.isMovementAbility = true;
		this.cooldownTime = 9f;
		this.skillDamage = 8;
		this.skillCastDurationFrames = 30;
		this.canWalkAndCast = false;
		this.skillCastType = SkillBase.SkillCastType.click;
		this.skillName = Localization.swordsman.s2Name;
		this.skillDescription = Localization.swordsman.s2Description;
	}
	[System.NonSerialized]
	public float tempOffset;
	public override void SkillAttached ()
	{
		base.SkillAttached ();
		if (BoltNetwork.isServer) {
			// Only the server keeps the hit collider object; every server-side use of hitCollider
			// below is guarded by the same isServer check.
			this.hitCollider = this.vortexHitCollider.AddComponent<LagCompensatedHitColliders>();
		} else {
			Object.Destroy (this.vortexHitCollider);
		}
	}
	public override void SkillStartCast (CharacterCommands cmd)
	{
		base.SkillStartCast (cmd);
		this.characterBase.isInvulnerable = true;
		this.characterBase.state.S1();
		this.characterBase.characterController.velY = 0f;
		// Facing is read from the X scale sign at cast start and is kept for the whole dash.
		if (this.transform.localScale.x > 0f) {
		
			this.dir = 1;
		} else {
			this.dir = -1;
		}
		if (BoltNetwork.isServer) {
			// Rebuilding the list here lets each enemy be hit again on a new cast.
			this.hitCollider.SetCharacterListToCheck_Enemies (this.characterBase);
		}
	}
	protected override void ProcessSkillFrame (CharacterCommands cmd)
	{
		base.ProcessSkillFrame (cmd);
		// Movement runs on 26 of the 30 cast frames, leaving the first two and last two frames
		// still.
		if (this.skillLocalFrame > 1 && this.skillLocalFrame < 28) {
			this.characterBase.characterController.DeltaMovementIgnoreGravity (new Vector2 (this.dir * this.dashSpeed, 0f));
			if (BoltNetwork.isServer) {
				// Rewinds targets by the latency recorded when the cast began.
				CharacterBase[] charhits = this.hitCollider.CheckForLagCompensatedHits (this.latencyAtStartCast);
				if (charhits != null) {
					// On any tick with a hit, lastTimeSkillUsed is reset to six seconds before the
					// current time.
					this.lastTimeSkillUsed = Time.time - 6f;
					for (int i = 0; i < charhits.Length; i++) {
						this.CharacterHit (charhits [i]);
					}
				}
			}	
		}
	}
	private void CharacterHit (CharacterBase charHit)
	{
		charHit.DealDamage (this.characterBase, this.skillDamage);
		this.characterBase.AddUltimatePoints (3);
		if (this.card_DashKnockMinistun) {
			charHit.AddBuff<B_BlockedStun> (this.characterBase);
		}
		if (charHit.state.Dead) {
			// Confirm sound 7 plays when the hit killed the target, 4 otherwise.
			this.characterBase.HitConfirmSoundPlayback (7);
		} else {
			this.characterBase.HitConfirmSoundPlayback (4);
		}
	}
	public override void SkillFinishCast (CharacterCommands cmd)
	{
		base.SkillFinishCast (cmd);
		this.characterBase.isInvulnerable = false;
		this.characterBase.transform.position = new Vector2 (this.characterBase.transform.position.x, this.characterBase.transform.position.y);
		if (BoltNetwork.isServer) {
			this.hitCollider.Clear ();
		}
	}
	public override void SkillCanceled ()
	{
		base.SkillCanceled ();
		this.characterBase.isInvulnerable = false;
		// Cancelling also clears the list, so a later frame can't produce hits left over from this
		// cast.
		if (BoltNetwork.isServer) {
			this.hitCollider.Clear ();
		}
	}
	public override void EveryoneSkillStart ()
	{
		base.EveryoneSkillStart ();
		// The trail is added once per cast; it is removed again when the cast stops, so the next
		// cast creates a new one.
		if (this.trailEffectorDash == null) {
			this.trailEffectorDash = gameObject.AddComponent<TrailEffect>();
			this.trailEffectorDash.trailColor = new Color32 (0, 53, 248, 128);
			this.trailEffectorDash.fadeSpeed = 2.8f;
			this.trailEffectorDash.interval = 0.02f;
		}
	}
	public override void EveryoneSkillStop ()
	{
		base.EveryoneSkillStop ();
		if (this.trailEffectorDash != null) {
			GameObject.Destroy (this.trailEffectorDash);
		}
	}
}
