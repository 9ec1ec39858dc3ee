/*
 * Implements the assassin's skills as components on one game object that find each other through
 * OnValidate lookups. Block and ShadowSwitch send button presses to the exit-invisibility skill
 * while an invisible buff exists, and ExitInvis ends that buff and adds a damage buff. ShadowMark
 * fires a projectile and tracks the mark buffs reported back through ShadownMarkAttached and
 * ShadownMarkDetached, swapping its HUD slot with ShadowSwitch as marks appear and run out.
 * ShadowSwitch stuns a marked target, teleports behind it and consumes the mark. The ultimate
 * marks eligible enemies on the server, and WraithForm is a held flight split into intro, loop and
 * outro frame windows.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Block skill whose successful blocks reset the shadow mark cooldown; while the assassin is
/// invisible, its button runs the exit-invisibility skill instead.
/// </summary>
public class S_Assassin_Block : GenericBlockSkill
{
	C_Assassin assassinCharacter;
	/// <summary>
	/// Filled by OnValidate from the same game object; both Blocked_ methods dereference it, so the
	/// ShadowMark component must be present.
	/// </summary>
	public S_Assassin_ShadowMark markScript;

    public override void Configure()
    {
        base.Configure();
        skillCastType = SkillCastType.click;

		skillName = Localization.assassin.s3Name;
		skillDescription = Localization.assassin.s3Description;
    }

    public override void SkillAttached()
    {
		base.SkillAttached();
		assassinCharacter = characterBase as C_Assassin;
	}

	public override void SkillButtonPressed()
	{
		// A non-null invisibleBuff means the assassin is invisible; the press goes to leaveInvis
		// and the block itself is not started.
		if (assassinCharacter.invisibleBuff != null)
		{
			assassinCharacter.leaveInvis.SkillButtonPressed();
		}
		else
		{
			base.SkillButtonPressed();
		}
	}

	/// <summary>
	/// Server-side block handling; Blocked_Controller repeats the same reset for the controlling
	/// client.
	/// </summary>
	public override void Blocked_Server(CharacterBase Attacker)
	{
		base.Blocked_Server(Attacker);
		if (markScript.isInCooldown)
		{
			markScript.RessetSkill();
		}
	}

	public override void Blocked_Controller()
	{
		base.Blocked_Controller();
		if (markScript.isInCooldown)
		{
			markScript.RessetSkill();
		}
	}

	/// <summary>
	/// OnValidate runs in the editor, so the reference is found once and serialized rather than
	/// looked up at runtime.
	/// </summary>
	private void OnValidate()
    {
        markScript = gameObject.GetComponent<S_Assassin_ShadowMark>();
    }
}
/// <summary>
/// Short self-cast that ends invisibility; Block and ShadowSwitch reach it through leaveInvis when
/// pressed while invisible.
/// </summary>
public class S_Assassin_ExitInvis : SkillSelfCast
{
	C_Assassin assassinCharacter;

    public override void Configure()
    {
        base.Configure();

		cooldownTime = 1f;

		skillName = "ExitInvis";
		skillDescription = "Assassin exits his invisibility, allowing use of other abilities";

		skillCastDurationFrames = 25;
		canWalkAndCast = false;
		applyCooldownAtStartCast = true;
    }

    public override void SkillAttached()
    {
		base.SkillAttached();
		assassinCharacter = characterBase as C_Assassin;
	}

	public override void SkillButtonPressed()
	{
		// Dereferences invisibleBuff without a check, so this is only pressed while the buff
		// exists, as the callers check first.
		assassinCharacter.invisibleBuff.duration = 0f;

		base.SkillButtonPressed();
	}

	public override void SkillStartCast(CharacterCommands cmd)
	{
		base.SkillStartCast(cmd);

		characterBase.state.A3();

		// Checked again because the zero duration set on button press can end the buff before the
		// cast starts.
		if (assassinCharacter.invisibleBuff != null)
		{
			assassinCharacter.invisibleBuff.DetachBuff();
		}

		// Adds the damage buff only when none is present, so repeated exits do not stack copies.
		if (assassinCharacter.GetComponent<B_InvisDmgBuff>() == null)
		{
			assassinCharacter.AddBuff<B_InvisDmgBuff>(assassinCharacter);
		}
	}
}

/// <summary>
/// Invisibility self-cast; the cooldown and the invisibility buff are both applied in
/// SkillFinishCast, when the cast completes.
/// </summary>
public class S_Assassin_Invisible : SkillSelfCast
{
	[System.NonSerialized]
	public bool card_RemoveInvisExitTime;

	public override void Configure()
    {
		base.Configure();
		cooldownTime = 20f;
		skillCastType = SkillCastType.click;

		skillName = Localization.assassin.s4Name;
		skillDescription = Localization.assassin.s4Description;

		canWalkAndCast = false;
        applyCooldownAtStartCast = false;
    }

	public override void SkillStartCast(CharacterCommands cmd)
	{
		base.SkillStartCast(cmd);
		characterBase.state.S2();
	}

	public override void SkillFinishCast(CharacterCommands cmd)
    {
		base.SkillFinishCast(cmd);
		ApplyCooldown();

		characterBase.AddBuff<B_Assassin_Invisible>(characterBase);
	}

}

/// <summary>
/// Fires the shadow bolt and keeps the list of live marks that ShadowSwitch and canShadowSwitch
/// read.
/// </summary>
public class S_Assassin_ShadowMark : SkillTargetPosition
{
	[HideInInspector]
	public S_Assassin_ShadowSwitch shadowSwitchSkill;
	[System.NonSerialized]
	public bool card_ShadowMarkCharges;

	/// <summary>
	/// Allocated in SkillAttached only on the server and the owning client; the attach and detach
	/// callbacks add and remove entries.
	/// </summary>
	public List<B_Assassin_ShadowMark> shadowMarksList;

	public GameObject shadowMarkProjectilePrefab;
	private SkillArrowIndicator skillIndicator;
	/// <summary>
	/// Distance along the aim direction from the origin at which the projectile spawns.
	/// </summary>
	private float projectileInitialOffset = 0.2f;

	public bool canShadowSwitch
	{
		// True whenever at least one mark is tracked.
		get { return shadowMarksList.Count > 0 ? true : false; }
	}

	private void OnValidate()
	{
		shadowSwitchSkill = gameObject.GetComponent<S_Assassin_ShadowSwitch>();
	}

	public override void Configure()
	{
		base.Configure();
		cooldownTime = 8f;

		skillCastDurationFrames = 20;
		canWalkAndCast = true;
		walkAndCastMovementSpeedScale = 0.5f;
		applyCooldownAtStartCast = true;
		lockTargetAtStart = false;

		skillCastType = SkillCastType.click;

		skillName = Localization.assassin.s2Name;
		// The description string has a format placeholder that receives the recast label.
		skillDescription = string.Format(Localization.assassin.s2Description, Localization.game.skillCastTypeRecast);
	}

	public override void SkillAttached()
	{
		base.SkillAttached();

		if (BoltNetwork.isServer || characterBase.isMine)
		{
			shadowMarksList = new List<B_Assassin_ShadowMark>();
		}

		if (characterBase.isMine)
		{
			// Only the owner gets an arrow indicator; every other method null-checks it, so server
			// and remote copies skip indicator work.
			skillIndicator = SkillArrowIndicator.CreateIndicator();
			skillIndicator.Hide(true);
		}
	}

	public override void SkillStartCast(CharacterCommands cmd)
	{
		base.SkillStartCast(cmd);
		if (skillIndicator != null)
		{
			skillIndicator.Hide(false);
		}
	}

	protected override void ProcessSkillFrame(CharacterCommands cmd)
	{
		base.ProcessSkillFrame(cmd);

		// IsFirstExecution keeps the arrow from being redrawn when a command is executed again for
		// prediction.
		if (cmd.IsFirstExecution && skillIndicator != null)
		{
			skillIndicator.SetArrow(characterBase.characterCenter, cmd.Input.SkillTargetPosition, 1f);
		}
	}

	public override void SkillFinishCast(CharacterCommands cmd)
	{
		base.SkillFinishCast(cmd);

		// Requests a predicted projectile toward the input target position, tagged with this
		// skill's ID.
		characterBase.CreateProjectileTargetDirectionControllerPredicted(characterBase.characterCenter, cmd.Input.SkillTargetPosition, skillID);

		if (skillIndicator != null)
		{
			skillIndicator.Hide(true);
		}
	}

	public override void SkillCanceled()
	{
		base.SkillCanceled();
		if (skillIndicator != null)
		{
			skillIndicator.Hide(true);
		}
	}

	/// <summary>
	/// With card_ShadowMarkCharges off, the owner's HUD slot switches to ShadowSwitch as soon as a
	/// mark attaches; with the card on, the slot keeps ShadowMark.
	/// </summary>
	public void ShadownMarkAttached(B_Assassin_ShadowMark shadowMark)
	{
		shadowMarksList.Add(shadowMark);
		if (characterBase.isMine && skillHud != null && !card_ShadowMarkCharges)
		{
			skillHud.Replace(shadowSwitchSkill);
		}
	}

	public void ShadownMarkDetached(B_Assassin_ShadowMark shadowMark)
	{
		// Remove leaves the list unchanged if the mark was not tracked.
		shadowMarksList.Remove(shadowMark);

		// When the last mark is gone, the owner's slot reverts to ShadowMark; a null skillHud on
		// ShadowSwitch means it was not occupying the slot.
		if (!canShadowSwitch && characterBase.isMine && shadowSwitchSkill.skillHud != null)
		{
			shadowSwitchSkill.skillHud.Replace(this);
		}
	}

	public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
	{
		// Example: origin (0,0), target (3,4) gives dir normalized (0.6,0.8) and a spawn point of
		// (0.12,0.16), rotated about Z by the angle between the points.
		Vector2 dir = target - origin;
		float angle = AuxiliarMethods.AngleBetweenPointsDegrees(origin, target);

		P_Assassin_ShadowBolt projectile = Instantiate<GameObject>(shadowMarkProjectilePrefab, origin + dir.normalized * projectileInitialOffset, Quaternion.Euler(new Vector3(0f, 0f, angle))).GetComponent<P_Assassin_ShadowBolt>();
		// Receives the raw, unnormalized direction along with the cast-start latency, owner and
		// ID.
		projectile.SetDirectionalProjectile(latencyAtStartCast, characterBase, uniqueID, dir);
	}

}

/// <summary>
/// Recast skill that teleports behind a marked enemy, using ShadowMark's mark list.
/// </summary>
public class S_Assassin_ShadowSwitch : SkillSelfCast
{
	C_Assassin assassinCharacter;

	[HideInInspector]
	public S_Assassin_ShadowMark shadowMarkSkill; //the ShadownMark skill in the same gameObject
	/// <summary>
	/// Detached at frame 60 and on cancel to end the stun early; null means there is nothing to
	/// detach.
	/// </summary>
	[System.NonSerialized]
	public B_Assassin_ShadowMarkStun stunBuffReference;


	/// <summary>
	/// Resolved in SkillStartCast; it stays null when the input entity carries no tracked mark, and
	/// each later step then skips its target work.
	/// </summary>
	[System.NonSerialized]
	public B_Assassin_ShadowMark shadowMarkTarget;

	public override void Configure()
	{
		base.Configure();
		cooldownTime = 0.5f;
		skillName = "Shadow Switch";
		skillDescription = "CLICK: Activate to teleport directly behind an enemy with shadow mark, consuming the mark in the process and slowing the target on exit.";

		skillCastDurationFrames = 67;
		canWalkAndCast = false;
		applyCooldownAtStartCast = false;
	}

	public override void SkillAttached()
	{
		base.SkillAttached();
		assassinCharacter = characterBase as C_Assassin;
	}

	public override void SkillButtonPressed()
	{
		// Requires at least one mark; otherwise the press only logs.
		if (assassinCharacter.invisibleBuff != null)
		{
			assassinCharacter.leaveInvis.SkillButtonPressed();
		}
		else if (shadowMarkSkill.canShadowSwitch)
		{
			base.SkillButtonPressed();
		}
		else
		{
			Debug.Log("cannot currently use Shadow Switch");
		}
	}

	/// <summary>
	/// With one mark, that mark's target is chosen; otherwise the target whose center is nearest
	/// the mouse wins. Example: distances 5 then 2 pick the second, and ties keep the earlier entry
	/// because the comparison is strict. Index 0 is read unconditionally, so the list must be
	/// non-empty, which the button check guarantees.
	/// </summary>
	public override void PollSkillInitialization()
	{
		base.PollSkillInitialization();

		if (shadowMarkSkill.shadowMarksList.Count == 1)
		{
			characterBase._skillTargetEntity = shadowMarkSkill.shadowMarksList[0].buffTarget.entity;
		}
		else
		{
			Vector2 mouseWorldPosition = GetMouseWorldPosition();
			//get the closest to the mouse
			CharacterBase target = shadowMarkSkill.shadowMarksList[0].buffTarget;
			float closestDistance = (target.characterCenter - mouseWorldPosition).magnitude;
			for (int i = 1, e = shadowMarkSkill.shadowMarksList.Count; i < e; ++i)
			{
				CharacterBase current = shadowMarkSkill.shadowMarksList[i].buffTarget;
				float currentDistance = (current.characterCenter - mouseWorldPosition).magnitude;
				if (currentDistance < closestDistance)
				{
					target = current;
					closestDistance = currentDistance;
				}
			}

			characterBase._skillTargetEntity = target.entity;
		}
	}

	public override void PollSkillInputStart(ICharacterCommandsInput input)
	{
		base.PollSkillInputStart(input);
		// Copies the chosen target into the command input so the server casts against the same
		// entity.
		input.SkillTargetEntity = characterBase._skillTargetEntity;
	}

	public override void SkillStartCast(CharacterCommands cmd)
	{
		base.SkillStartCast(cmd);

		shadowMarkTarget = null;

		// The loop has no break, so if several marks share the entity, the last matching one is
		// used.
		if (cmd.Input.SkillTargetEntity != null)
		{
			for (int i = 0; i < shadowMarkSkill.shadowMarksList.Count; ++i)
			{
				if (shadowMarkSkill.shadowMarksList[i].buffTarget.entity == cmd.Input.SkillTargetEntity)
				{
					shadowMarkTarget = shadowMarkSkill.shadowMarksList[i];
				}
			}
		}

		characterBase.state.S3();

		// The server zeroes the mark's duration so it expires; it is also detached on finish or
		// cancel.
		if ((BoltNetwork.isServer) && (shadowMarkTarget != null))
		{
			shadowMarkTarget.duration = 0;
		}
	}

	protected override void ProcessSkillFrame(CharacterCommands cmd)
	{
		base.ProcessSkillFrame(cmd);

		// Each one-off action at frames 1, 34 and 60 runs only when IsFirstFrameExecution holds;
		// the cast lasts 67 frames.
		if (skillLocalFrame != 0 && IsFirstFrameExecution)
		{
			if (skillLocalFrame == 1)
			{
				characterBase.isUntouchable = true;
				if (shadowMarkTarget != null)
				{
					if (characterBase.isMine)
					{
						shadowMarkTarget.shadowMarkTop.GetComponent<Animator>().SetTrigger("Swapping");
						shadowMarkTarget.shadowMarkTop.GetComponent<Assassin_MarkBuffSounds>().changeSoundLoop(2);
						shadowMarkTarget.shadowMarkBtm.GetComponent<Animator>().SetTrigger("Swapping");
					}
					shadowMarkTarget.buffTarget.AddBuff<B_Assassin_ShadowMarkStun>(characterBase);
				}
			} 
			else if (skillLocalFrame == 34)
			{
				if (shadowMarkTarget != null)
				{
					// Places the assassin 2 units behind the target's facing. Example: target at
					// x=10 facing right puts the assassin at x=8, facing right.
					Vector3 targetPosition = shadowMarkTarget.buffTarget.transform.position;
					if (shadowMarkTarget.buffTarget.state.facingRight)
					{
						transform.position = targetPosition - new Vector3(2f, 0f, 0f);
						characterBase.transform.localScale = Vector3.one;
						characterBase.state.facingRight = true;
					}
					else
					{
						transform.position = targetPosition + new Vector3(2f, 0f, 0f);
						characterBase.transform.localScale = new Vector3(-1f, 1f, 1f);
						characterBase.state.facingRight = false;
					}

					// The raw 2-unit offset ignores terrain, so the controller is fitted to the
					// closest valid position afterwards.
					characterBase.characterController.FitToClosestPosition();
				}
			}
			else if (skillLocalFrame == 60)
			{
				if (stunBuffReference != null)
				{
					stunBuffReference.DetachBuff();
				}
			}
		}
	}

	public override void SkillFinishCast(CharacterCommands cmd)
	{
		base.SkillFinishCast(cmd);
		// Clears the untouchable flag set at frame 1 and consumes the mark; the cooldown is
		// applied only on completion.
		characterBase.isUntouchable = false;
		if (shadowMarkTarget != null)
		{
			shadowMarkTarget.DetachBuff();
		}

		ApplyCooldown();
	}

	public override void SkillCanceled()
	{
		// Cancel also clears the stun so the target is not left stunned; no cooldown is applied on
		// this path.
		base.SkillCanceled();
		characterBase.isUntouchable = false;
		if (shadowMarkTarget != null)
		{
			shadowMarkTarget.DetachBuff();
		}
		if (stunBuffReference != null)
		{
			stunBuffReference.DetachBuff();
		}
	}

	private void OnValidate()
	{
		shadowMarkSkill = gameObject.GetComponent<S_Assassin_ShadowMark>();
	}

    protected override void SkillHudSetted()
    {
        base.SkillHudSetted();

		skillHud.SkillToggleEffect();
    }
}
/// <summary>
/// Server-side ultimate that replaces normal marks with ultimate marks on enemies that are not dead
/// or untouchable; ShadowMark goes on cooldown afterwards.
/// </summary>
public class S_Assassin_Ultimate : UltimateSelfCast
{
	[HideInInspector]
	public S_Assassin_ShadowMark shadowMarkSkill;
	[System.NonSerialized]
	public bool card_MarkUltimate;

	public override void Configure()
	{
		base.Configure();
		skillCastDurationFrames = 45;
		canWalkAndCast = false;
		applyCooldownAtStartCast = true;

		skillCastType = SkillCastType.click;

		skillName = Localization.assassin.ultName;
		skillDescription = Localization.assassin.ultDescription;
	}

	public override void SkillStartCast(CharacterCommands cmd)
	{
		base.SkillStartCast(cmd);
		characterBase.state.S0();

		if (BoltNetwork.isServer)
		{
			characterBase.AddBuff<B_UltimateEffect>(characterBase);
		}
	}

	protected override void ProcessSkillFrame(CharacterCommands cmd)
	{
		base.ProcessSkillFrame(cmd);

		// Owner-only cast bar. Example: frame 9 of 45 shows 0.2, and any frame at or past 45
		// clears it to 0.
		if (characterBase.isMine && cmd.IsFirstExecution)
		{
			if (skillLocalFrame < skillCastDurationFrames)
			{
				SetCursorCastBarAmount((float)skillLocalFrame / (float)skillCastDurationFrames);
			}
			else
			{
				SetCursorCastBarAmount(0f);
			}
		}
	}

	public override void SkillFinishCast(CharacterCommands cmd)
	{
		base.SkillFinishCast(cmd);

		if (BoltNetwork.isServer)
		{
			for (int i = 0, e = Manager.singleton.AliveCharacters.Count; i < e; ++i)
			{
				CharacterBase target = Manager.singleton.AliveCharacters[i];
				if ((!characterBase.isAllyTo(target)) && (!target.isDead) && (!target.isUntouchable))
				{
					// Any existing normal mark is detached first, so each affected enemy ends up
					// holding only the ultimate mark.
					if (target.FindBuff<B_Assassin_ShadowMark>() != null)
					{
						target.FindBuff<B_Assassin_ShadowMark>().DetachBuff();
					}

					target.AddBuff<B_Assassin_UltShadowMark>(characterBase);
				}
			}
		}

		(characterBase as C_Assassin).usedUltimate = true;
		characterBase.PlaySoundEffect(9);


		// Puts ShadowMark on cooldown after the ultimate.
		shadowMarkSkill.ApplyCooldown();
	}

	private void OnValidate()
	{
		shadowMarkSkill = gameObject.GetComponent<S_Assassin_ShadowMark>();
	}
}
/// <summary>
/// Held flight toward the cursor lasting 212 frames: a 16-frame intro, a 180-frame loop and a
/// 16-frame outro, with the outro starting at endLoopFrame 196.
/// </summary>
public class S_WraithForm : SkillTargetPosition
{
	public C_Assassin assassin;
	[System.NonSerialized]
	public bool card_WraithFormSlow;

	/// <summary>
	/// endLoopFrame is computed once in Configure, so changing these fields later does not move it.
	/// </summary>
	[System.NonSerialized]
	public int loopFrames = 180;
	[System.NonSerialized]
	public int inoutroFrames = 16;
	[System.NonSerialized]
	public int endLoopFrame;
	/// <summary>
	/// Magnitude of the movement vector passed each loop frame to DeltaMovementIgnoreGravity.
	/// </summary>
	private float speed = 11;
	[System.NonSerialized]
	private TrailEffect trailEffectorWraithForm;


	public override void Configure()
	{
		base.Configure();
		endLoopFrame = loopFrames + inoutroFrames;

		isMovementAbility = true;
		cooldownTime = 6f;
		skillCastType = SkillCastType.hold;

		skillName = Localization.assassin.s1Name;
		skillDescription = Localization.assassin.s1Description;

		skillCastDurationFrames = loopFrames + inoutroFrames + inoutroFrames;
		canWalkAndCast = false;
		applyCooldownAtStartCast = false;
		lockTargetAtStart = false;
	}

	public override void SkillStartCast(CharacterCommands cmd)
	{
		base.SkillStartCast(cmd);

		characterBase.state.S1();
		
	}

	protected override void ProcessSkillFrame(CharacterCommands cmd)
	{
		base.ProcessSkillFrame(cmd);
		if (skillLocalFrame != 0)
		{
			// When the input no longer holds this skill, a release before frame 16 cancels and a
			// release during the loop jumps to the outro. Example: release at frame 10 cancels,
			// and release at 100 jumps to 196.
			if (cmd.Input.SkillInputID != skillID || cmd.Input.SkillInputType != (int)SkillBase.SkillStartType.hold)
			{
				//released earlier
				if (skillLocalFrame < inoutroFrames)
				{
					SkillCanceled();
					return;
				}
				else if (skillLocalFrame < endLoopFrame)
				{
					ForceSkillFrame(endLoopFrame);
				}
			}

			if (skillLocalFrame == 5)
			{
				characterBase.isUntouchable = true;
			}
			else if (skillLocalFrame == inoutroFrames)
			{
				
				if (IsFirstFrameExecution)
				{
					// Narrows collisions to the map's uncrossable layer and turns off one-way
					// platforms for the flight; SetCollisionMaskCharacter restores them on finish
					// and on cancel.
					characterBase.characterController.layerCollisionMask = (MapInfo.singleton.GetUncrossableLayer(characterBase));
					characterBase.characterController.oneWayPlatformCollisionMask = 0;

					characterBase.effectsAudioSource.clip = characterBase.customSounds[5];
					characterBase.effectsAudioSource.Play();
				}
			}
			else if (skillLocalFrame > (inoutroFrames) && skillLocalFrame < endLoopFrame)
			{

				// The ±0.002 dead zone keeps the facing unchanged when the cursor is level with
				// the character.
				float dirX = cmd.Input.SkillTargetPosition.x - transform.position.x; //update direction
				if (dirX > 0.002f)
				{
					characterBase.state.facingRight = true;
					transform.localScale = Vector3.one;
				}
				else if (dirX < -0.002f)
				{
					characterBase.state.facingRight = false;
					transform.localScale = new Vector3(-1f, 1f, 1f);
				}

				// If the target equals the character center, the normalized vector is zero and the
				// character does not move.
				characterBase.characterController.DeltaMovementIgnoreGravity(((Vector2)cmd.Input.SkillTargetPosition - characterBase.characterCenter).normalized * speed);

				// Slow hits are dealt only on the server and only with the card enabled.
				if (card_WraithFormSlow && BoltNetwork.isServer)
				{
					WraithSlowHits();
				}
			}
			else if (skillLocalFrame == endLoopFrame)
			{
				// Outro start: stops the flight sound, signals A1 and starts the cooldown.
				if (IsFirstFrameExecution)
				{
					characterBase.StopSoundEffects();

					characterBase.state.A1();
					ApplyCooldown();
				}
			}
		}
	}

	public override void SkillFinishCast(CharacterCommands cmd)
	{
		base.SkillFinishCast(cmd);

		characterBase.isUntouchable = false;

		MapInfo.singleton.SetCollisionMaskCharacter(characterBase);
		characterBase.characterController.FitToClosestPosition();

		// Zeroes both velocities so no flight momentum carries over after the cast.
		characterBase.characterController.velY = 0f;
		characterBase.characterController.velX = 0f;

		ApplyCooldown();
	}

	public override void SkillCanceled()
	{
		// Restores collisions before base.SkillCanceled; A1 is signalled only on the first
		// execution of the frame.
		MapInfo.singleton.SetCollisionMaskCharacter(characterBase);
		characterBase.characterController.FitToClosestPosition();

		characterBase.isUntouchable = false;
		if (IsFirstFrameExecution)
		{
			characterBase.state.A1();
		}
		base.SkillCanceled();
	}

	public override void PollSkillInputDuration(ICharacterCommandsInput input)
	{
		base.PollSkillInputDuration(input);

		// Holding the button writes the hold ID and type on every poll; ProcessSkillFrame treats
		// their absence as a release.
		if (GetSkillInputButton().GetButton())
		{
			input.SkillInputID = skillID;
			input.SkillInputType = (int)SkillBase.SkillStartType.hold;
		}
	}

	//EVERYONE
	public override void EveryoneSkillStart()
	{
		base.EveryoneSkillStart();

		// While invisible, only viewers allied to the local player get a fainter trail (alpha 77);
		// otherwise every viewer gets alpha 128.
		if (assassin.invisibleBuff != null)
		{
			if ((characterBase.playerManager.isAllyTo(PlayerManager.my)) && (trailEffectorWraithForm == null))
			{
                trailEffectorWraithForm = gameObject.AddComponent<TrailEffect>();
                trailEffectorWraithForm.trailColor = new Color32(93, 0, 255, 77);
                trailEffectorWraithForm.fadeSpeed = 3f;
                trailEffectorWraithForm.interval = .02f;
            }
		}
		else
		{
			if (trailEffectorWraithForm == null)
			{
				trailEffectorWraithForm = gameObject.AddComponent<TrailEffect>();
				trailEffectorWraithForm.trailColor = new Color32(93, 0, 255, 128);
				trailEffectorWraithForm.fadeSpeed = 3f;
				trailEffectorWraithForm.interval = .02f;
			}
		}
	}

	public override void EveryoneSkillStop()
	{
		base.EveryoneSkillStop();
		if (trailEffectorWraithForm != null)
		{
			// Unity compares destroyed objects equal to null, so the next start creates a new
			// trail.
			Destroy(trailEffectorWraithForm);
		}
	}

	/// <summary>
	/// Slows each non-ally not already slowed whose lag-compensated collider overlaps a 1.5-radius
	/// circle around the assassin, rewound by latencyAtStartCast.
	/// </summary>
	public void WraithSlowHits()
	{
		for (int i = 0, e = Manager.singleton.AliveCharacters.Count; i < e; ++i)
		{
			CharacterBase target = Manager.singleton.AliveCharacters[i];
			if ((!target.isAllyTo(characterBase)) && (target.FindBuff<B_Assassin_WraithFormSlow>() == null) &&
				(target.lagCompensationStates.CircleOverlapCharacterCollider(assassin.characterCenter, 1.5f, latencyAtStartCast)))
			{
				target.AddBuff<B_Assassin_WraithFormSlow>(assassin);
			}
		}
	}
}
