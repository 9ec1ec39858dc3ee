/*
 * Swordsman ultimate made of a channel followed by slashesNumber (5 by default) dashing slashes
 * toward the cursor, with the character invulnerable and not charging ultimate for the whole cast.
 * The server owns a lag-compensated hit collider that deals damage during each dash, only the
 * owner sees the cast bar and arrow indicator, and state.ExtraFloat carries each slash angle to
 * C_Swordsman, which rotates the charge object. Finish and cancel both undo invulnerability, hide
 * the indicator, clear the hit collider and restore damage grown by Overwhelming Winds.
 */
using UnityEngine;

public class S_Swordsman_Ultimate : UltimateTargetPosition
{
    public GameObject vortexHitCollider;
    [System.NonSerialized]
    public bool card_OverwhelmingWinds;
    [System.NonSerialized]
    public int originalSkillDmg;
    private C_Swordsman swordCharacter;
    public GameObject chargeUltObject;
    /// <summary>
    /// Exists only on the server; SkillAttached destroys the collider object on other peers, so
    /// every use below is guarded by BoltNetwork.isServer.
    /// </summary>
    [System.NonSerialized]
    public LagCompensatedHitColliders hitCollider;
    [System.NonSerialized]
    public TrailEffect trailEffectorDash;
    #region Internal use
    private Vector2 dashDirection;
    private SkillArrowIndicator skillIndicator;
    /// <summary>
    /// Frames 0 to 44 are the channel; the first slash starts at frame 45.
    /// </summary>
    [System.NonSerialized]
    public int channelEndFrame = 45;
    [System.NonSerialized]
    public int slashesFrames = 50;
    [System.NonSerialized]
    public int slashesNumber = 5;
    [System.NonSerialized]
    public float speed = 20.0f;
    #endregion

    public override void Configure()
    {
        base.Configure();
        isMeleeAttack = true;
        skillDamage = 12;
        // Baseline damage. Overwhelming Winds raises skillDamage with each hit, and
        // SkillFinishCast and SkillCanceled restore this value.
        originalSkillDmg = skillDamage;
        isMovementAbility = true;//This ability ignores gravity so it should slow down character if it's falling
        // 50 × 5 + 45 − 1 = 294 frames, so slashes begin at frames 45, 95, 145, 195 and 245, and
        // the last runs to frame 293.
        skillCastDurationFrames = slashesFrames * slashesNumber + channelEndFrame - 1;
        canWalkAndCast = false;
        skillCastType = SkillBase.SkillCastType.click;
        skillName = Localization.swordsman.ultName;
        skillDescription = Localization.swordsman.ultDescription;
        // Null if the owner isn't a C_Swordsman; SetUltimateState depends on it.
        swordCharacter = characterBase as C_Swordsman;
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
        if (characterBase.isMine)
        {
            skillIndicator = SkillArrowIndicator.CreateIndicator();
            skillIndicator.Hide(true);
        }
        if (BoltNetwork.isServer)
        {
            hitCollider = vortexHitCollider.AddComponent<LagCompensatedHitColliders>();
        }
        else
        {
            Destroy(vortexHitCollider);
        }
    }

    #region Callbacks
    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        characterBase.dontChargeUlt = true;
        characterBase.isInvulnerable = true;
        characterBase.state.S3();
        if (BoltNetwork.isServer)
            characterBase.AddBuff<B_UltimateEffect>(characterBase);
        characterBase.characterController.velY = 0f;//Stop the character from falling
        characterBase.characterController.velX = 0f;//Stop the character from moving
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        //We are still in the charging part
        if (skillLocalFrame < channelEndFrame)
        {
            canWalkAndCast = false;
            characterBase.characterController.DeltaMovementIgnoreGravity(Vector2.zero);
            //Cast Bar Update
            if (characterBase.isMine)
            {
                // Frame 9 fills the bar to 9/45 = 0.2.
                SetCursorCastBarAmount((float)skillLocalFrame / channelEndFrame);
                if (cmd.IsFirstExecution)
                {
                    skillIndicator.SetArrow(characterBase.characterCenter, cmd.Input.SkillTargetPosition, 2f);
                    skillIndicator.Hide(false);
                }
            }
        }
        else
        {
            if (skillLocalFrame == channelEndFrame)
            {
                gameObject.transform.localScale = Vector3.one;
                if (characterBase.isMine)
                {
                    SetCursorCastBarAmount(0);//Make sure the cast bar is empty once we start the slash
                }
            }
            // Position within the current slash: at skillLocalFrame 97, (97 − 45) % 50 = 2, the
            // first moving frame of the second slash.
            int slashesFrame = (skillLocalFrame - channelEndFrame) % slashesFrames;
            if (slashesFrame == 0)
            {
                if (BoltNetwork.isServer)
                {
                    hitCollider.SetCharacterListToCheck_Enemies(characterBase);
                }
                // The direction is fixed from the target position on this frame, so moving the
                // cursor mid-dash doesn't steer the slash; if the target equals the collider
                // center, normalizing gives zero and the character faces left.
                dashDirection = (cmd.Input.SkillTargetPosition - characterBase.characterCollider.bounds.center);
                dashDirection = dashDirection.normalized * speed;
                if (dashDirection.x > 0)
                {
                    chargeUltObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    characterBase.state.facingRight = true;
                }
                else
                {
                    chargeUltObject.transform.localScale = new Vector3(-1f, 1f, 1f);
                    characterBase.state.facingRight = false;
                }
            }
            if (slashesFrame == 1)
            {
                if (cmd.IsFirstExecution)
                {
                    characterBase.state.S0();
                }
                // Facing left, the charge object is mirrored by its −1 X scale, so the points are
                // swapped to get an angle that suits the mirrored object; the result goes to
                // ExtraFloat for C_Swordsman to apply.
                float finalAng = 0;
                //We have to calculate the angle between 2 points depending on the direction the sword ult is going
                if (characterBase.state.facingRight)
                    finalAng = AuxiliarMethods.AngleBetweenPointsDegrees(characterBase.characterCollider.bounds.center, cmd.Input.SkillTargetPosition);
                else
                    finalAng = AuxiliarMethods.AngleBetweenPointsDegrees(cmd.Input.SkillTargetPosition, characterBase.characterCollider.bounds.center);
                characterBase.state.ExtraFloat = finalAng;
            }
            // Frames 2 to 33 of each slash move the character and check hits, 32 frames in all;
            // frames 34 to 49 are a pause before the next slash.
            if (slashesFrame > 1 && slashesFrame < 34)
            {
                //Handle lag compensation
                characterBase.characterController.DeltaMovementIgnoreGravity(dashDirection, true);
                if (skillIndicator != null)
                {
                    skillIndicator.Hide(true);
                }

                if (BoltNetwork.isServer)
                {
                    CharacterBase[] charsHit = hitCollider.CheckForLagCompensatedHits(latencyAtStartCast);

                    if (charsHit != null)
                    {
                        // Backdates the last-use time to 6 seconds before now on every frame that
                        // hits; since it's set from Time.time, several hits don't stack.
                        lastTimeSkillUsed = Time.time - 6;
                        foreach (CharacterBase c in charsHit)
                        {
                            CharacterHit(c);
                        }
                    }
                }
            }
            else if (characterBase.isMine && cmd.IsFirstExecution)
            {
                // The arrow for the next aim shows on frames 34 to 49 of a slash, but only while a
                // later slash remains: frame 244 and up are excluded, so after the fourth slash it
                // shows on frames 229 to 243 and never during the fifth.
                if (slashesFrame >= 30 && skillLocalFrame < skillCastDurationFrames - slashesFrames)
                {
                    skillIndicator.SetArrow(characterBase.characterCenter, cmd.Input.SkillTargetPosition, 2.5f);
                    skillIndicator.Hide(false);
                }
            }
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        characterBase.isInvulnerable = false;
        characterBase.dontChargeUlt = false;
        if (card_OverwhelmingWinds && skillDamage != originalSkillDmg)
        {
            skillDamage = originalSkillDmg;
        }
        if (characterBase.isMine)
        {
            SetCursorCastBarAmount(0);//Make sure cast bar is empty
        }
        if (skillIndicator != null)
        {
            skillIndicator.Hide(true);
        }
        if (BoltNetwork.isServer)
        {
            hitCollider.Clear();
        }
    }

    private void CharacterHit(CharacterBase charHit)
    {
        charHit.DealDamage(characterBase, skillDamage, true, true);
        if (card_OverwhelmingWinds)
        {
            // Damage dealt first, then raised 15% with rounding: 12, 14, 16, 18, 21 for successive
            // hits, including hits on several enemies in the same frame.
            skillDamage = Mathf.RoundToInt(skillDamage * 1.15f);
        }
        //Kill Confirm sound
        if (charHit.state.Dead)
            characterBase.HitConfirmSoundPlayback((int)CommonSounds.confirmKill);
        else
            characterBase.HitConfirmSoundPlayback((int)CommonSounds.confirmHit);
    }
    #endregion

    public override void SkillCanceled()
    {
        base.SkillCanceled();
        if (characterBase.isMine)
        {
            SetCursorCastBarAmount(0);//Make sure cast bar is empty
        }
        if (skillIndicator != null)
        {
            skillIndicator.Hide(true);
        }
        characterBase.isInvulnerable = false;
        characterBase.dontChargeUlt = false;
        skillDamage = originalSkillDmg;
        if (BoltNetwork.isServer)
        {
            hitCollider.Clear();
        }
    }

    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();
        SetUltimateState(true);
    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        SetUltimateState(false);
        // Turns off the trail that C_Swordsman enabled when the S0 trigger fired.
        if (trailEffectorDash != null && trailEffectorDash.enabled)
        {
            trailEffectorDash.enabled = false;
        }
    }

    /// <summary>
    /// Switches the charge object's Ultimate bool and the character's Ult float together, on each
    /// peer through the Everyone callbacks.
    /// </summary>
    public void SetUltimateState(bool active)
    {
        if (active)
        {
            swordCharacter.chargeAnim.SetBool("Ultimate", true);
            swordCharacter.characterAnimator.SetFloat("Ult", 1f);
        }
        else
        {
            swordCharacter.chargeAnim.SetBool("Ultimate", false);
            swordCharacter.characterAnimator.SetFloat("Ult", 0f);
        }
    }
}
