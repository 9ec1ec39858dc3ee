/*
 * A charged dash attack in three phases over skillCastDurationFrames. In the channel phase the
 * player aims with an offset from the character's center, and an arrow indicator is shown. In the
 * loop phase the character dashes along that offset for the number of frames needed to cover its
 * length, then jumps to the finish phase. During the finish phase the server checks
 * lag-compensated hit colliders and damages, stun-checks and knocks back the enemies it finds. The
 * hit colliders only exist on the server, so every use of hitCollider is guarded by
 * BoltNetwork.isServer.
 */
using UnityEngine;

public class S_Nightmare_BasicAttack : SkillTargetPosition
{
    [System.NonSerialized]
    public int dir;
    [System.NonSerialized]
    public int channelEndFrame = 15;
    [System.NonSerialized]
    public int channelLoopFrames = 100;
    [System.NonSerialized]
    public int channelFinishFrames = 9;
    [System.NonSerialized]
    public float speed = 18f;
    [System.NonSerialized]
    public int attackType;
    [System.NonSerialized]
    private float meleeKnockbackDistance = 7f;
    [System.NonSerialized]
    public TrailEffect trailEffectorDash;

    public GameObject[] stretchHitCollider;
    [System.NonSerialized]
    public LagCompensatedHitColliders[] hitCollider;
    public S_Nightmare_KnockbackPassive knockbackCheck;

    /// <summary>
    /// The aim offset's length is clamped by these bounds when input is polled, and again when the
    /// indicator length is drawn.
    /// </summary>
    private float maxDistanceTravellable = 8f;
    private float minDistanceTravellable = 3f;

    private Vector2 deltaDash;
    private Vector2 dashDirection;

    private C_Nightmare nightmareCharacter;
    public bool canSelfDamage;

    private int travelFrames;
    public bool card_RecklessDashStun;

    private SkillArrowIndicator skillIndicator;

    public GameObject nightmareDashObject;

    public override void SkillButtonPressed()
    {
        base.SkillButtonPressed();
    }

    public override void Configure()
    {
        base.Configure();
        lockTargetAtStart = false;
        isMeleeAttack = true;
        isMovementAbility = true;
        cooldownTime = 4f;
        hasCharges = true;
        maxSkillCharge = 2;
        skillDamage = 10;
        dontPlayRefreshSound = true;

        // With the defaults this is 15 + 100 + 9 = 124 frames. The finish phase starts at frame
        // 115, and the last frame is 123.
        skillCastDurationFrames = channelEndFrame + channelLoopFrames + channelFinishFrames;
        skillType = SkillBase.SkillType.targetPosition;
        canWalkAndCast = false;
        skillCastType = SkillCastType.click;

        skillName = Localization.nightmare.s0Name;
        skillDescription = Localization.nightmare.s0Description;
    }

    public override void SkillAttached()
    {
        this.nightmareCharacter = characterBase as C_Nightmare; 
        base.SkillAttached();
        if (characterBase.isMine)
        {
            skillIndicator = SkillArrowIndicator.CreateIndicator();
            skillIndicator.Hide(true);
        }

        // Clients destroy the stretch collider objects, so their hitCollider entries stay null.
        // Only the server fills them, with LagCompensatedMeleeHit components.
        this.hitCollider = new LagCompensatedHitColliders[stretchHitCollider.Length];
        if (BoltNetwork.isServer)
        {
            for (int i = 0; i < this.stretchHitCollider.Length; i++)
            {
                this.hitCollider[i] = this.stretchHitCollider[i].AddComponent<LagCompensatedMeleeHit>().Configure(characterBase);
            }
        }
        else
        {
            for (int i = 0; i < this.stretchHitCollider.Length; i++)
            {
                Destroy(this.stretchHitCollider[i]);
            }
        }
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);


        characterBase.state.A0();

        characterBase.characterController.velY = 0.0f;
        skillTargetPosition = cmd.Input.SkillTargetPosition;
         
        if (BoltNetwork.isServer)
        {
            // On the server this sets the enemy list the collider checks at the start of the cast.
            // SkillFinishCast and SkillCanceled clear it.
            hitCollider[attackType].SetCharacterListToCheck_Enemies(characterBase);
        }
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);

        // Channel phase: each frame re-reads the aim offset into deltaDash, keeps the character
        // still and facing the aim, and on the owner fills the cast bar from 0 toward 1 and
        // redraws the arrow.
        if (skillLocalFrame < channelEndFrame)
        {
            deltaDash = cmd.Input.SkillTargetPosition;
            // travelFrames is the number of frames needed to cover the offset at speed per frame.
            // For example, if the frame delta were 1/60, each frame would cover 0.3 units, so an
            // offset of length 6 gives 20 frames.
            travelFrames = Mathf.CeilToInt(deltaDash.magnitude / (TimeManager.unscaledFrameDeltaTime * speed));

            characterBase.characterController.DeltaMovementIgnoreGravity(Vector2.zero);
            this.characterBase.SetFacingDirection(deltaDash.x > 0.0f);

            if (characterBase.isMine)
            {
                SetCursorCastBarAmount(skillLocalFrame / (float)channelEndFrame);
                skillIndicator.SetArrow(characterBase.characterCenter, characterBase.characterCenter + deltaDash, 0);
                skillIndicator.SetLength(Mathf.Clamp(deltaDash.magnitude, minDistanceTravellable, maxDistanceTravellable));

                if (IsFirstFrameExecution)
                {
                    skillIndicator.Hide(false);
                }
            }
        }
        else
        {
            // loopingIndex counts frames from the end of the channel. Index 0 fixes the dash
            // direction, index 1 allows self damage, and movement starts at index 2.
            int loopingIndex = skillLocalFrame - channelEndFrame;
            if (loopingIndex < channelLoopFrames)
            {
                characterBase.characterController.DeltaMovementIgnoreGravity(Vector2.zero);

                if (loopingIndex == 0)
                {
                    // dashDirection is the last aimed offset normalized and scaled to speed. The
                    // angle is taken from the vector mirrored when facing left, and it is stored
                    // on state.ExtraFloat.
                    this.dashDirection = this.deltaDash.normalized * this.speed;
                    this.characterBase.SetFacingDirection(this.dashDirection.x > 0.0f);

                    float angle = AuxiliarMethods.AngleVector(characterBase.state.facingRight ? dashDirection : -dashDirection);
                    characterBase.state.ExtraFloat = angle;

                    if (characterBase.isMine)
                    {
                        SetCursorCastBarAmount(0.0f);
                        skillIndicator.Hide(true);
                    }

                    if (IsFirstFrameExecution)
                    {
                        characterBase.state.A2();
                    }
                }
                else if (loopingIndex == 1)
                {
                    canSelfDamage = true;
                }
                else if (loopingIndex > 1)
                {
                    // Movement runs on indices 2 through travelFrames + 1, which is travelFrames
                    // calls in all. Then the cast jumps to the first finish frame.
                    characterBase.characterController.DeltaMovementIgnoreGravity(this.dashDirection, true);

                    if (loopingIndex > travelFrames)
                    {
                        ForceSkillFrame(skillCastDurationFrames - channelFinishFrames);
                    }
                }
            }

            if (skillLocalFrame == (skillCastDurationFrames - channelFinishFrames))
            {
                if (IsFirstFrameExecution)
                {
                    characterBase.state.A3();
                }
            }
            else if (skillLocalFrame == skillCastDurationFrames - 1)
            {
                nightmareCharacter.hitSelf = false;
                canSelfDamage = false;
            }

            if (BoltNetwork.isServer)
            {
                // loopingIndex above channelLoopFrames means the finish phase. With the defaults,
                // lag-compensated hits are checked on frames 116 to 122, using the latency
                // recorded at cast start.
                if (loopingIndex > channelLoopFrames && skillLocalFrame < skillCastDurationFrames - 1)
                {
                    CharacterBase[] hitResults = hitCollider[attackType].CheckForLagCompensatedHits(latencyAtStartCast);

                    if (hitResults != null)
                    {
                        for (int i = 0; i < hitResults.Length; i++)
                        {
                           CharacterHit(hitResults[i]);    
                        }
                    }
                }
            }
        }
    }

    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        // SkillTargetPosition carries an offset from the character's center to the mouse, not a
        // world point. ClampVector2 is called with the 3 and 8 bounds, and ProcessSkillFrame reads
        // the result as deltaDash.
        skillTargetPosition = AuxiliarMethods.ClampVector2(GetMouseWorldPosition() - characterBase.characterCenter, this.minDistanceTravellable, maxDistanceTravellable);
        input.SkillTargetPosition = skillTargetPosition;
    }

    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        skillTargetPosition = AuxiliarMethods.ClampVector2(GetMouseWorldPosition() - characterBase.characterCenter, this.minDistanceTravellable, maxDistanceTravellable);
        input.SkillTargetPosition = skillTargetPosition;
    }

    

    /// <summary>
    /// Deals skillDamage, attaches the passive's stun check, knocks the target back and grants 3
    /// ultimate points. Hit-confirm sound 1 plays if the target is now dead, otherwise sound 0.
    /// </summary>
    private void CharacterHit(CharacterBase charHit)
    {
        charHit.DealDamage(this.characterBase, this.skillDamage, true, true);
        knockbackCheck.attachStunCheckToHit(charHit);
        this.MeleeKnockbackTarget(this.meleeKnockbackDistance, charHit);
        characterBase.AddUltimatePoints(3);

        if (charHit.state.Dead)
        {
            characterBase.HitConfirmSoundPlayback(1);
        }
        else
        {
            characterBase.HitConfirmSoundPlayback(0);
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);

        if (BoltNetwork.isServer)
        {
            hitCollider[attackType].Clear();
        }
    }

    public override void SkillCanceled()
    {
        base.SkillCanceled();
        // Only canSelfDamage is reset here. The hit collider's list is cleared on the server as in
        // SkillFinishCast.
        canSelfDamage = false;
        if (BoltNetwork.isServer)
        {
            hitCollider[attackType].Clear();
        }
    }

    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();
        SetDashState(true);
    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        SetDashState(false);

        if (trailEffectorDash != null)
        {
            if (trailEffectorDash.enabled)
            {
                trailEffectorDash.enabled = false;
            }
        }
    }

    /// <summary>
    /// Drives the animator's Dash float: 1 while dashing, 0 otherwise.
    /// </summary>
    public void SetDashState(bool dashing)
    {
        if (dashing)
        {
            nightmareCharacter.characterAnimator.SetFloat("Dash", 1);
        }
        else
        {
            nightmareCharacter.characterAnimator.SetFloat("Dash", 0);
        }
    }
}
