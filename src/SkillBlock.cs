/*
 * Block skill: while a cast runs, the server registers a received-damage callback that routes to
 * Blocked_Server, and removes it on finish or cancel. A block awards
 * successfulBlockUltimateBonusPoints and notifies the controlling side, directly when it is local
 * or otherwise by a reliable SkillCustomEventReliable that arrives as
 * Received_SkillCustomReliableCall. The controller then cancels the cast. Pressing the skill
 * button again during the cast reaches the server as a cancel input inside a command.
 */
using UnityEngine;

public abstract class SkillBlock : SkillBase
{

    public int successfulBlockUltimateBonusPoints = 10;

    private bool cancelPressed = false;
    private CharacterBase.ReceivedDamageCallBack receivedDamageCallBack;

    public override void Configure()
    {
        base.Configure();
        skillType = SkillType.block;
    }

    /// <summary>
    /// The callback object exists only on the server and is built here, so SkillAttached has to run
    /// before the first SkillStartCast.
    /// </summary>
    public override void SkillAttached()
    {
        base.SkillAttached();
        if (BoltNetwork.isServer)
        {
            receivedDamageCallBack = new CharacterBase.ReceivedDamageCallBack(-1, true, Blocked_Server);
        }
    }

    public override void Update()
    {
        base.Update();
        // Only a flag is set here; PollSkillInputDuration later writes the cancel into a command.
        if (characterBase.isMine && characterBase.skillBeingCast == this && GameInputManager.GetButtonDown(GetSkillInputButton()))
        {
            cancelPressed = true;
        }
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        if (characterBase.isMine && cmd.IsFirstExecution)
        {
            // The fill is frame over duration, so frame 15 of 30 gives 0.5; updating only on first
            // execution keeps re-runs from redrawing it.
            SetCharacterHUDCastBarAmount((float)skillLocalFrame / (float)skillCastDurationFrames);
        }

        base.ProcessSkillFrame(cmd);

        // A command carrying this skill's id with canceledSkillCast ends the block on each side
        // that processes that command.
        if(cmd.Input.SkillInputID == skillID && cmd.Input.SkillInputType == (int)SkillCancelType.canceledSkillCast)
        {
            SkillCanceled();
        }

    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        if (BoltNetwork.isServer)
        {
            characterBase.AddReceivedDamageCallback(receivedDamageCallBack);
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        if (BoltNetwork.isServer)
        {
            characterBase.RemoveReceivedDamageCallback(receivedDamageCallBack);
        }
        if (characterBase.isMine)
        {
            SetCharacterHUDCastBarAmount(0);
        }
    }

    public override void SkillCanceled()
    {
        base.SkillCanceled();
        if (BoltNetwork.isServer)
        {
            characterBase.RemoveReceivedDamageCallback(receivedDamageCallBack);
        }
    }

    public virtual void Blocked_Server(CharacterBase Attacker)
    {
        characterBase.AddUltimatePoints(successfulBlockUltimateBonusPoints);
        if (characterBase.isMine)
        {
            Blocked_Controller();
        }
        else
        {
            SkillCustomEventReliable skillCustom = SkillCustomEventReliable.Create(characterBase.playerManager.playerConnection);
            skillCustom.character = this.characterBase.entity;
            skillCustom.skillID = this.skillID;
            skillCustom.Send();
        }
    }

    public virtual void Blocked_Controller()
    {
        SkillCanceled();
    }

    public override void Received_SkillCustomReliableCall()
    {
        base.Received_SkillCustomReliableCall();
        Blocked_Controller();
    }

    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        base.PollSkillInputStart(input);
        // Clears a press left over from before the cast so it cannot cancel the new one.
        cancelPressed = false;
    }

    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);
        if (cancelPressed)
        {
            input.SkillInputID = skillID;
            input.SkillInputType = (int)SkillCancelType.canceledSkillCast;
            cancelPressed = false;
        }
    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        if (characterBase.isMine)
        {
            SetCharacterHUDCastBarAmount(0);
        }
    }

    public override void Received_SkillEffectTargetPosition(Vector2 targetPos)
    {
        base.Received_SkillEffectTargetPosition(targetPos);
        characterBase.characterWorldHUD.ShowStatusEffectText(Localization.game.blockedStatus, Color.green);
    }


    public virtual Vector2 AttackDirection(CharacterBase Me, CharacterBase Attacker)
    {
        Vector2 dir = Attacker.characterCollider.bounds.center - Me.characterCollider.bounds.center;
        dir = dir.normalized;
        return dir;
    }
}
