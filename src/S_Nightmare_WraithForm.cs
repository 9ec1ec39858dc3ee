/*
 * A hold skill in three phases: 16 intro frames, up to 120 loop frames and 24 outro frames, 160 in
 * all. During the loop the character moves toward the target point and passes through everything
 * except uncrossable layers, untouchable from frame 10 on. Letting go of the button cancels during
 * the intro, or jumps to the outro during the loop. On outro frames the server damages and knocks
 * back each enemy within 3 units once per cast, tracked in wraithHitsList. SkillFinishCast and
 * SkillCanceled restore collisions and touchability.
 */
using UnityEngine;
using System.Collections.Generic;

public class S_Nightmare_WraithForm : SkillTargetPosition
{
    public C_Nightmare nightmare; 
    [System.NonSerialized]
    public int endLoopFrame;
    public S_Nightmare_KnockbackPassive knockbackCheck;

    [System.NonSerialized]
    private TrailEffect trailEffectorWraithForm;

    private float meleeKnockbackDistance = 7f;

    /// <summary>
    /// Enemies already hit this cast; it is cleared in SkillFinishCast, so each enemy is hit at
    /// most once per cast.
    /// </summary>
    private List<CharacterBase> wraithHitsList = new List<CharacterBase>();

    [System.NonSerialized]
    public int loopFrames = 120;

    [System.NonSerialized]
    public int introFrames = 16;

    [System.NonSerialized]
    public int outroFrames = 24;

    float speed = 11; 

    public override void Configure()
    {
        base.Configure();
        cooldownTime = 10f;
        skillDamage = 5;
        lockTargetAtStart = false;
        skillCastType = SkillCastType.hold;

        skillName = Localization.nightmare.s1Name;
        skillDescription = Localization.nightmare.s1Description;

        skillCastDurationFrames = loopFrames + introFrames + outroFrames;
        // With the defaults, endLoopFrame is 160 - 24 = 136.
        endLoopFrame = skillCastDurationFrames - outroFrames;
        isMovementAbility = true;
        canWalkAndCast = false;
        applyCooldownAtStartCast = false;
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        characterBase.state.S1();
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);

        // Frame 0 is skipped entirely, including the release check below.
        if (skillLocalFrame == 0)
        {
            return;
        }

        // Releasing the button makes the input carry another skill or start type. Before frame 16
        // the cast is canceled; from frame 16 to 135 it jumps to frame 136.
        if (cmd.Input.SkillInputID != skillID || cmd.Input.SkillInputType != (int)SkillBase.SkillStartType.hold)
        {
            if (skillLocalFrame < introFrames)
            {
                SkillCanceled();
                return;
            }
            else if (skillLocalFrame < endLoopFrame)
            {
                ForceSkillFrame(endLoopFrame);
            }
        }

        // The else-if chain tests frame 10 first, so the collision switch at introFrames only runs
        // while introFrames is not 10.
        if (skillLocalFrame == 10)
        {
            characterBase.isUntouchable = true;
        }

        else if (skillLocalFrame == introFrames)
        {
            if (IsFirstFrameExecution)
            {
                // The character now collides only with the map's uncrossable layer, and not with
                // one-way platforms. SkillFinishCast and SkillCanceled restore the normal mask.
                characterBase.characterController.layerCollisionMask = MapInfo.singleton.GetUncrossableLayer(characterBase);
                characterBase.characterController.oneWayPlatformCollisionMask = 0;

                characterBase.effectsAudioSource.clip = characterBase.customSounds[(int)Constants_Sounds_SFX.DownPowerSlide];
                characterBase.effectsAudioSource.Play();
            }
        }

        else if (skillLocalFrame > introFrames && skillLocalFrame < endLoopFrame)
        {
            Vector2 moveDirection = (Vector2)cmd.Input.SkillTargetPosition - characterBase.characterCenter;
           
            // Facing uses the x offset from the transform, with a 0.2 dead zone. Within plus or
            // minus 0.2 of the target, the current facing is kept, so the sprite does not flicker.
            float xComponentSkillTargetPosX = cmd.Input.SkillTargetPosition.x - this.transform.position.x;
            if (xComponentSkillTargetPosX > 0.2f)
            {
                characterBase.state.facingRight = true;
                this.transform.localScale = new Vector3(1, 1, 1);
            }

            else if (xComponentSkillTargetPosX < -0.2f)
            {
                characterBase.state.facingRight = false;
                this.transform.localScale = new Vector3(-1, 1, 1);
            }

            characterBase.characterController.DeltaMovementIgnoreGravity(moveDirection.normalized * speed);
        }

        else if (skillLocalFrame == endLoopFrame)
        {
            if (IsFirstFrameExecution)
            {
                characterBase.StopSoundEffects();
                characterBase.state.A1();
                ApplyCooldown();
            }
        }

        else if (skillLocalFrame > introFrames + loopFrames && skillLocalFrame < skillCastDurationFrames)
        {
            if (BoltNetwork.isServer)
            {
                WraithEndHits();
            }
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);

        // The cast ends by undoing the form: touchability and the collision mask come back, the
        // character is fitted to the nearest free position, and its velocity is zeroed.
        characterBase.isUntouchable = false;

        MapInfo.singleton.SetCollisionMaskCharacter(characterBase);
        characterBase.characterController.FitToClosestPosition();
        characterBase.characterController.velY = 0;
        characterBase.characterController.velX = 0;

        wraithHitsList.Clear();
        ApplyCooldown();
    }

    public override void SkillCanceled()
    {
        // The collision mask and position are restored before base.SkillCanceled runs.
        MapInfo.singleton.SetCollisionMaskCharacter(characterBase);
        characterBase.characterController.FitToClosestPosition();
        characterBase.isUntouchable = false;

        characterBase.state.A1();

        base.SkillCanceled();
    }

    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);
        // While the button is held, each polled input is marked as a hold for this skill;
        // ProcessSkillFrame treats the lack of that mark as a release.
        if (GetSkillInputButton().GetButton())
        {
            input.SkillInputID = skillID;
            input.SkillInputType = (int)SkillBase.SkillStartType.hold;
        }
    }

    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();
        // The trail component is created on start and destroyed in EveryoneSkillStop, so each cast
        // normally gets a fresh one.
        if (trailEffectorWraithForm == null)
        {
            trailEffectorWraithForm = gameObject.AddComponent<TrailEffect>();
            trailEffectorWraithForm.trailColor = new Color32(93, 0, 255, 128);
            trailEffectorWraithForm.fadeSpeed = 3;
            trailEffectorWraithForm.interval = 0.02f;
        }
    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        if (trailEffectorWraithForm != null)
        {
            Destroy(trailEffectorWraithForm);
        }
    }

    public void WraithEndHits()
    {
        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
        {
            CharacterBase character = Manager.singleton.AliveCharacters[i];

            // Each alive non-ally not yet in wraithHitsList whose lag-compensated collider
            // overlaps a 3-unit circle around the character's center takes skillDamage (5) and
            // grants 3 ultimate points. It also gets the passive's stun check, is knocked back 7
            // units and is added to the list.
            if (!character.isAllyTo(characterBase) && !wraithHitsList.Contains(character) && character.lagCompensationStates.CircleOverlapCharacterCollider(nightmare.characterCenter, 3f, latencyAtStartCast))
            {
                character.DealDamage(nightmare, skillDamage, true, true);
                nightmare.AddUltimatePoints(3);
                knockbackCheck.attachStunCheckToHit(character);
                this.MeleeKnockbackTarget(this.meleeKnockbackDistance, character);
                wraithHitsList.Add(character);
            }
        }
    }
}
