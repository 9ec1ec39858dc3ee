/*
 * Implements a hold-and-release bow shot. While the button is held, the owner sees an aim
 * indicator and a cast bar that fills over holdingFrame frames. On release, an ArcherArrowToken
 * carries either the active special arrow id or arrows.Length for a normal arrow.
 * ProcessSkillFrame stores that token, and ShootArrow uses it to fire through the base or through
 * S_Archer_SpecialArrowManager. A teleport press during the hold is caught in Update, sent as
 * CustomInput by PollSkillInputDuration, and passed to S_Archer_Teleport in ProcessSkillFrame.
 */
using UnityEngine;

public class S_ArcherShootArrow : ArcherBowSkillAttack
{
    public S_Archer_SpecialArrowManager specialArrowsSkill;
    public S_Archer_Teleport archerTeleport;
    /// <summary>
    /// Taken from the release command's Token in ProcessSkillFrame. ShootArrow reads it, so it
    /// holds the choice from the latest release.
    /// </summary>
    ArcherArrowToken arrowToken;
    /// <summary>
    /// Set by a teleport press during the cast. It is cleared after every duration poll and at
    /// input start.
    /// </summary>
    bool _teleportInput;

    SkillArrowIndicator skillIndicator;

   public override void Configure()
    {
        cooldownTime = 0.4f;
        holdingFrame = 24; // 0.4 sec
        dontPlayRefreshSound = true;
        bowStateChargingId = 3;
        base.Configure();
        skillCastType = SkillCastType.hold;
        skillName = Localization.archer.s0Name;
        skillDescription = Localization.archer.s0Description;
    }

    public override void SkillAttached()
    {
        base.SkillAttached();

        if (characterBase.isMine)
        {
            // Only the local owner gets an indicator, so later uses check it for null.
            skillIndicator = SkillArrowIndicator.CreateIndicator();
            skillIndicator.Hide(true);
        }
    }

    public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
    {
        base.Received_CreateProjectileTargetPosition(origin, target, uniqueID);
        characterBase.PlaySoundEffect(2); // archer shoot arrow !!!
    }

    public override void ShootArrow(CharacterCommands cmd)
    {
        // An id equal to arrows.Length is the marker PoolSkillRelease writes when no special arrow
        // is active. Any lower id indexes a special arrow.
        if(arrowToken.arrowID == specialArrowsSkill.arrows.Length)
        {
            base.ShootArrow(cmd);
        }
        else
        {
            Vector2 originPosition = archer.archerBow.bowCenter.position;

            Vector2 targetPos = cmd.Input.SkillTargetPosition;

            //move the origin position
            originPosition += (targetPos - originPosition).normalized * arrowShootOriginOffset;
            specialArrowsSkill.SendShootArrow(originPosition, targetPos, arrowToken.arrowID);
        }
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {

       //check for owner only effects
       if (characterBase.isMine && cmd.IsFirstExecution)
       {
           // Within the hold window the bar shows skillLocalFrame / holdingFrame, computed as
           // floats, so frame 12 of 24 gives 0.5. Past the window, the bar and the indicator are
           // cleared.
           if (skillLocalFrame <= holdingFrame)
           {
                if (skillIndicator != null)
                {
                    Vector3 direction = (cmd.Input.SkillTargetPosition - archer.archerBow.bowCenter.position).normalized;
                    skillIndicator.SetArrow(archer.archerBow.bowCenter.position, cmd.Input.SkillTargetPosition, 1.5f);
                    skillIndicator.Hide(false);
                }
                SetCursorCastBarAmount((float)skillLocalFrame / (float)holdingFrame);
            }
           else
           {
                if (skillIndicator != null)
                {
                    skillIndicator.Hide(true); ;
                }
                SetCursorCastBarAmount(0);
            }
       }

        // The release input carries the token with the chosen arrow id.
        if (cmd.Input.SkillInputID == skillID && cmd.Input.SkillInputType == (int)CharacterSkillInputType.DurationRelease)
        {
            arrowToken = (ArcherArrowToken)cmd.Input.Token;
        }

        // Because the token is stored before this call, any ShootArrow reached through the base
        // call in this frame sees the new arrow id.
        base.ProcessSkillFrame(cmd);

        // A CustomInput tagged with this skill's id is the teleport request. It is ignored on
        // frame 0 and passed on with holdingFrame - 1, which is 23 with the value set in
        // Configure.
        if (skillLocalFrame != 0 && cmd.Input.CustomInput && cmd.Input.SkillInputID == skillID)
       {
            if (skillIndicator != null)
            {
                skillIndicator.Hide(true);
            }

            archerTeleport.SetSkillTeleportingReturn(cmd, this, skillLocalFrame, holdingFrame - 1);
        }
    }

    public override void Update()
    {
        base.Update();

        //check for owner only effects
        if (characterBase.entity.hasControl && characterBase.skillBeingCast == this )
        {
            // The teleport is accepted only while this skill is being cast past frame 0 and
            // characterSkills[1] is off cooldown.
            if (GameInputManager.GetButtonDown(archerTeleport.GetSkillInputButton()) && !characterBase.characterSkills[1].isInCooldown && skillLocalFrame != 0)
            {
                _teleportInput = true;
            }
        }
    }

    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);
        // A teleport is sent only inside the hold window. Clearing the flag after each poll turns
        // one press into one command.
        if (_teleportInput == false || skillLocalFrame > holdingFrame)
        {
            input.CustomInput = false;
        }
        else
        {
            input.CustomInput = true;
            input.SkillInputID = skillID;
        }
        _teleportInput = false;
    }


    protected override void PoolSkillRelease(ICharacterCommandsInput input)
    {
        base.PoolSkillRelease(input);

        // A new token is built on each release, so the arrow choice reflects specialArrowsSkill at
        // that moment.
        ArcherArrowToken token = new ArcherArrowToken();

        if (specialArrowsSkill.isActive)
        {
            // The id is cast to byte, so arrow ids and arrows.Length must stay below 256.
            token.arrowID = (byte)specialArrowsSkill.arrowActive;
        }
        else
        {
            token.arrowID = (byte) specialArrowsSkill.arrows.Length;
        }

        input.Token = token;
    }

    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        base.PollSkillInputStart(input);
        _teleportInput = false;
    }

    public override void SkillCanceled()
    {
        base.SkillCanceled();
        // The cast bar is reset on the owner only.
        if (characterBase.isMine)
            SetCursorCastBarAmount(0);  

        if (skillIndicator != null)
        {
            skillIndicator.Hide(true);
        }
    }

    public override void SkillCancel(CharacterCommands cmd)
    {
        base.SkillCancel(cmd);
        if(skillIndicator != null)
        {
            skillIndicator.Hide(true);
        }
    }

    public override void SkillCanceled_ClientLostControl()
    {
        base.SkillCanceled_ClientLostControl();
        if(skillIndicator != null)
        {
            skillIndicator.Hide(true);
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        if (characterBase.isMine)
            SetCursorCastBarAmount(0);
        if (skillIndicator != null)
        {
            skillIndicator.Hide(true);
        }
    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        if (characterBase.isMine)
            SetCursorCastBarAmount(0);
    }

}
