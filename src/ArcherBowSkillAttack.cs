/*
 * Implements a hold-to-charge bow shot on Bolt command frames. Polling writes a Button input while
 * the key is held and a DurationRelease input once the hold frame is reached. UpdateSkillFrame
 * stops the cast at holdingFrame until that release forces it one frame on, and the arrow spawns
 * at GetReleaseArrowFrame. Each processed frame stores the aim angle in state.ExtraFloat and the
 * charge phase in ExtraState, which ArcherBow reads. Every end path restores the camera's saved
 * maximum mouse offset on the owning client.
 */
using System;
using UnityEngine;
using Bolt;

public class ArcherBowSkillAttack : SkillTargetPosition
{
	[NonSerialized]
	public int holdingFrame;
	[NonSerialized]
	public int releaseFrames = 15; // The bow frame when he release the arrow for the animation thing 
	[NonSerialized]
	public int framesToCreateArrowAfterRelease;

	[NonSerialized]
	public int bowStateChargingId;

	[NonSerialized]
	public float arrowShootOriginOffset = 0.6f;

	[NonSerialized]
	public C_Archer archer;

	public GameObject arrowProjectilePrefab;

	private float defaultMaxMouseOffset;

	public override void Configure()
	{
		base.Configure();
		lockTargetAtStart = false;
		this.archer = this.gameObject.GetComponent<C_Archer>() as C_Archer;
		// Duration uses holdingFrame as it is when Configure runs; e.g. holdingFrame 10 gives 10 +
		// 15 = 25 frames.
		this.skillCastDurationFrames = holdingFrame + this.releaseFrames;
		this.canWalkAndCast = true;
		this.walkAndCastMovementSpeedScale = 0.5f;
		// The cooldown is applied in ProcessSkillFrame at the arrow frame instead.
		this.applyCooldownAtStartCast = false;
	}

	public override void SkillAttached()
	{
		base.SkillAttached();
		// Saved so the finish and cancel paths can restore the camera after the hold frame raised
		// it to 6.
		defaultMaxMouseOffset = DynamicCamera.singleton.maxOffset;
	}

	public override void SkillStartCast(CharacterCommands cmd)
	{
		base.SkillStartCast(cmd);

		if (cmd.IsFirstExecution)
		{
			this.characterBase.state.ExtraState = bowStateChargingId;
			this.characterBase.state.ExtraFloat = AuxiliarMethods.AngleBetweenPointsDegrees(this.archer.archerBow.bowCenter.position, cmd.Input.SkillTargetPosition);
		}
	}

	protected override void ProcessSkillFrame(CharacterCommands cmd)
	{
		base.ProcessSkillFrame(cmd);

		if(this.skillLocalFrame == 0)
		{
			return;
		}

		// A release input makes the skill jump straight past the hold frame.
		if (this.skillLocalFrame <= holdingFrame && cmd.Input.SkillInputID == skillID && cmd.Input.SkillInputType == (int)CharacterSkillInputType.DurationRelease)
		{
			this.ForceSkillFrame(holdingFrame + 1);
		}

		this.characterBase.state.ExtraFloat = AuxiliarMethods.AngleBetweenPointsDegrees(this.archer.archerBow.bowCenter.position, cmd.Input.SkillTargetPosition);
		// Angles strictly between 90 and 270 face the character left by flipping x scale, the same
		// range ArcherBow folds as mirrored.
		if (this.characterBase.state.ExtraFloat < 90 || this.characterBase.state.ExtraFloat > 270)
		{
			this.characterBase.transform.localScale = Vector3.one;
		}
		else
		{
			this.characterBase.transform.localScale = new Vector3(-1, 1, 1);
		}

		if (this.characterBase.isMine && IsFirstFrameExecution && this.skillLocalFrame == holdingFrame)
		{
			DynamicCamera.singleton.runTimeMaxMouseOffsetChange(6);
		}

		// Up to the hold frame, any input that does not carry this skill's ID cancels; a release
		// input carries it, so it is not cancelled here.
		if (this.skillLocalFrame <= holdingFrame && cmd.Input.SkillInputID != this.skillID)
		{
			this.SkillCancel(cmd);
		}

		// On the first frame after the hold, ExtraState switches from bowStateChargingId to 1.
		if (IsFirstFrameExecution && this.skillLocalFrame == this.holdingFrame + 1)
		{
			this.characterBase.state.ExtraState = 1;
		}

		// Example: holdingFrame 10 and framesToCreateArrowAfterRelease 3 fire the cooldown and
		// arrow once, on frame 14.
		if (this.IsFirstFrameExecution && this.skillLocalFrame == GetReleaseArrowFrame())
		{
			this.ApplyCooldown();
			this.ShootArrow(cmd);
		}
	}

	public override void SkillFinishCast(CharacterCommands cmd)
	{
		base.SkillFinishCast(cmd);
		if (this.characterBase.isMine)
		{
			DynamicCamera.singleton.runTimeMaxMouseOffsetChange(defaultMaxMouseOffset);
		}
		this.characterBase.state.ExtraState = 0;
	}

	public override void SkillCancel(CharacterCommands cmd)
	{
		base.SkillCancel(cmd);
		if (this.characterBase.isMine)
		{
			DynamicCamera.singleton.runTimeMaxMouseOffsetChange(defaultMaxMouseOffset);
		}
		// Unlike the other end paths, ExtraState is reset here only on a command's first
		// execution.
		if (cmd.IsFirstExecution)
		{
			this.characterBase.state.ExtraState = 0;
		}
	}

	public override void SkillCanceled()
	{
		base.SkillCanceled();
		if (this.characterBase.isMine)
		{
			DynamicCamera.singleton.runTimeMaxMouseOffsetChange(defaultMaxMouseOffset);
		}
		this.characterBase.state.ExtraState = 0;
	}

	public override void SkillCanceled_ClientLostControl()
	{
		base.SkillCanceled_ClientLostControl();
		if (this.characterBase.isMine)
		{
			DynamicCamera.singleton.runTimeMaxMouseOffsetChange(defaultMaxMouseOffset);
		}
	}

	protected override void UpdateSkillFrame(CharacterCommands cmd, ref float skillFrame)
	{
		if (skillLocalFrame != holdingFrame) // We freeze the skill while the mouse button is not released
		{
			// Within this class, only the ForceSkillFrame call on a release input moves the cast
			// past the hold frame.
			base.UpdateSkillFrame(cmd, ref skillFrame);
		}
	}

	public override void PollSkillInputDuration(ICharacterCommandsInput input)
	{
		base.PollSkillInputDuration(input);

		// Releasing the button before the hold frame makes this override write nothing; a release
		// only counts on the hold frame itself.
		if (skillLocalFrame <= holdingFrame)
		{
			if (GetSkillInputButton().GetButton())
			{
				input.SkillInputID = skillID;
				input.SkillInputType = (int)CharacterSkillInputType.Button;
			}
			else if (skillLocalFrame == holdingFrame)
			{
				PoolSkillRelease(input);
			}
		}
	}

	protected virtual void PoolSkillRelease(ICharacterCommandsInput input)
	{
		input.SkillInputID = skillID;
		input.SkillInputType = (int)CharacterSkillInputType.DurationRelease;
	}

	public virtual void ShootArrow(CharacterCommands cmd)
	{
		Vector2 shootOrigin = archer.archerBow.bowCenter.position;

		Vector2 shootAim = cmd.Input.SkillTargetPosition;
		// Pushes the origin arrowShootOriginOffset toward the aim: centre (0,0) and aim (3,4) give
		// (0.36,0.48).
		shootOrigin = shootOrigin + (shootAim - shootOrigin).normalized * arrowShootOriginOffset;

		this.characterBase.CreateProjectileTargetDirectionControllerPredicted(shootOrigin, shootAim, this.skillID);
	}

	public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
	{
		base.Received_CreateProjectileTargetPosition(origin, target, uniqueID);

		var angle = AuxiliarMethods.AngleBetweenPointsDegrees(origin, target);

		ProjectileControllerArrows projectile = GameObject.Instantiate(this.arrowProjectilePrefab, origin, Quaternion.Euler(new Vector3(0, 0, angle))).GetComponent<ProjectileControllerArrows>();
		projectile.SetDirectionalProjectile(latencyAtStartCast, this.characterBase, uniqueID, (target - origin).normalized);
	}

	public int GetReleaseArrowFrame()
	{
		return this.holdingFrame + (1 + framesToCreateArrowAfterRelease);
	}
}
