/*
 * The archer's ultimate. First comes a channel of channelEndFrame frames with the archer held in
 * place. Then comes a volley phase in which the archer may move at a 0.5 speed scale and fires one
 * predicted arrow every arrowsFramesDelay frames, totalArrows in all. Each frame it aims the
 * character and writes the bow-to-target angle into the networked ExtraFloat. A teleport press
 * during the cast is latched in Update and turned into a custom input by PollSkillInputDuration
 * once the channel is over. Processing that input hands the ultimate to S_Archer_Teleport, which
 * later returns into it. Start, finish and cancel toggle ult charging, ExtraState and the cursor
 * cast bar.
 */
using UnityEngine;

public class S_Archer_Ultimate : UltimateTargetPosition
{
    [System.NonSerialized]
    public bool card_UltimateSnipe;

    public C_Archer archer;
    public GameObject arrowProjectilePrefab;
    public S_Archer_Teleport archerTeleport;

    [System.NonSerialized]
    public int channelEndFrame = 45;
    [System.NonSerialized]
    public int actualFireFrame = 10;
    [System.NonSerialized]
    public int arrowsFramesDelay = 14;
    [System.NonSerialized]
    public int totalArrows = 20;

    float arrowOriginOffset = 0.6f;

    bool _teleportInput;

    public override void Configure()
    {
        base.Configure();

        // This gives 45 + 14 × 20 = 325 frames.
        skillCastDurationFrames = channelEndFrame + arrowsFramesDelay * totalArrows;
        canWalkAndCast = false;

        walkAndCastMovementSpeedScale = 0.5f;

        skillCastType = SkillCastType.click;

        skillName = Localization.archer.ultName;
        skillDescription = Localization.archer.ultDescription;
    }

    public override void Update()
    {
        base.Update();

        // A press is latched only while this ultimate is the character's current skill, the
        // teleport is off cooldown and the cast has begun (frame not 0).
        if(characterBase.entity.hasControl && characterBase.skillBeingCast == this && GameInputManager.GetButtonDown(archerTeleport.GetSkillInputButton()) && !archerTeleport.isInCooldown && skillLocalFrame != 0)
        {
            _teleportInput = true;
        }
    }

    public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
    {
        base.Received_CreateProjectileTargetPosition(origin, target, uniqueID);

        float angle = AuxiliarMethods.AngleBetweenPointsDegrees(origin, target);

        GameObject spawn = GameObject.Instantiate(arrowProjectilePrefab, origin, Quaternion.Euler(new Vector3(0, 0, angle)));
        ProjectileControllerArrows arrow = spawn.GetComponent<ProjectileControllerArrows>();

        arrow.SetDirectionalProjectile(latencyAtStartCast, characterBase, uniqueID, (target - origin));
        // Random.Range with ints excludes the upper bound, so custom sound 10 or 11 plays, at a
        // pitch between 0.8 and 1.2.
        int audioID = Random.Range(10, 12);

        SoundManager.PlayOneShotRandomPitchAudioSourceAndDestroySelf(transform.position, characterBase.customSounds[audioID], 1f, 0.8f, 1.2f, SoundManager.MixerGroups.Player);
        characterBase.PlaySoundEffect(2);
    }

    public virtual void ShootArrow(CharacterCommands cmd)
    {
        Vector2 origin = archer.archerBow.bowCenter.position;
        Vector2 target =cmd.Input.SkillTargetPosition;

        // The arrow starts 0.6 units from the bow centre toward the target.
        origin += (target - origin).normalized * arrowOriginOffset;

        characterBase.CreateProjectileTargetDirectionControllerPredicted(origin, target, skillID);
    }

    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);

        // The latch is turned into input only from frame 46 onward. Because the flag is cleared on
        // every poll, a press made during the channel is dropped, not deferred.
        if (_teleportInput && skillLocalFrame > channelEndFrame)
        {
            input.CustomInput = true;
            input.SkillInputID = skillID;
        }
        _teleportInput = false;
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);

        characterBase.state.ExtraFloat = AuxiliarMethods.AngleBetweenPointsDegrees(archer.archerBow.bowCenter.position, cmd.Input.SkillTargetPosition);

        // Angles under 90 or over 270 keep scale 1, and others mirror the character.
        if(characterBase.state.ExtraFloat < 90 || characterBase.state.ExtraFloat > 270)
        {
            characterBase.transform.localScale = Vector3.one;
        }
        else
        {
            characterBase.transform.localScale = new Vector3(-1f, 1, 1);
        }

        // During frames 0–44 the cursor bar fills. For example, frame 9 gives 9/45 = 0.2.
        if (skillLocalFrame < channelEndFrame)
        {
            canWalkAndCast = false;
            characterBase.characterController.DeltaMovement(Vector2.zero);
            if (characterBase.isMine)
                SetCursorCastBarAmount((float)skillLocalFrame / (float) channelEndFrame);
        }
        else
        {
            canWalkAndCast = true;

            if (IsFirstFrameExecution)
            {
                if(characterBase.isMine)
                    SetCursorCastBarAmount(1 - (skillLocalFrame - channelEndFrame)/(float) (skillCastDurationFrames - channelEndFrame));

                // Arrows fire when (frame - 45) % 14 == 10: at frames 55, 69, 83 and so on, up to
                // 45 + 14 × 19 + 10 = 321. That is 20 shots inside the 325-frame cast.
                int shootArrowFrame = (skillLocalFrame - channelEndFrame) % arrowsFramesDelay;

                if(shootArrowFrame == actualFireFrame)
                {
                    ShootArrow(cmd);
                }
            }
        }

        // The custom input from PollSkillInputDuration starts the teleport with a return into this
        // skill, capped at its last frame.
        if(cmd.Input.CustomInput && cmd.Input.SkillInputID == skillID)
        {
            archerTeleport.SetSkillTeleportingReturn(cmd, this, skillLocalFrame, skillCastDurationFrames - 1);
        }
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        if (BoltNetwork.isServer)
        {
            // Only the server adds the B_UltimateEffect buff to the archer itself.
            characterBase.AddBuff<B_UltimateEffect>(characterBase);
        }

        // Ult charging stays off for the whole cast and is turned back on in SkillFinishCast and
        // SkillCanceled.
        archer.dontChargeUlt = true;

        characterBase.state.Running = false;
        characterBase.state.Falling = false;

        // ExtraState 2 marks the ultimate in the networked state and goes back to 0 on finish or
        // cancel.
        characterBase.state.ExtraState = 2;
        characterBase.state.ExtraFloat = AuxiliarMethods.AngleBetweenPointsDegrees(archer.archerBow.bowCenter.position, cmd.Input.SkillTargetPosition);
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        canWalkAndCast = false;
        archer.dontChargeUlt = false;
        characterBase.state.ExtraState = 0;

        if (characterBase.isMine)
            SetCursorCastBarAmount(0);
    }

    public override void SkillCanceled()
    {
        base.SkillCanceled();

        canWalkAndCast = false;
        archer.dontChargeUlt = false;
        characterBase.state.ExtraState = 0;

        if (characterBase.isMine)
            SetCursorCastBarAmount(0);
    }

    public override void SkillCanceled_ClientLostControl()
    {
        // This does not call the base and leaves dontChargeUlt and ExtraState as they are.
        canWalkAndCast = false;

        if (characterBase.isMine)
            SetCursorCastBarAmount(0);
    }
}
