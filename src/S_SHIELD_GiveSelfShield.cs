/*
 * Click-cast skill that shields the caster. Starting the cast calls state.S2(), and every cast
 * frame holds the caster still. Finishing the cast applies the 9-second cooldown. On the server,
 * it then adds a fresh B_Shield_Shield buff when none is found on the character or its children.
 */
using UnityEngine;
using System;

/// <summary>
/// Gives himself the shield
/// </summary>
public class S_SHIELD_GiveSelfShield : SkillSelfCast
{
    public bool card_extraOnHitBenefit;
    [NonSerialized]
    public C_SHIELD shieldCharacter;
    [NonSerialized]
    public B_Shield_Shield shieldBuff;
    public bool card_extraOnApplyBenefit;

    public S_SHIELD_ShieldController shieldMaster;

    public override void Configure()
    {
        base.Configure();
        cooldownTime = 9f;

        skillCastDurationFrames = 5;
        canWalkAndCast = true;

        applyCooldownAtStartCast = false;

        skillCastType = SkillCastType.click;

        skillName = Localization.shield.s4Name;
        skillDescription = Localization.shield.s4Description;
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
        shieldCharacter = characterBase as C_SHIELD;
    }

    #region input/flow

    public override void SkillButtonPressed()
    {
        base.SkillButtonPressed();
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

        if (BoltNetwork.isServer)
        {
            // The add happens only when GetComponentInChildren finds no shield. FindBuff is
            // checked separately, and any buff it returns is detached before the new one is added.
            if (characterBase.GetComponentInChildren<B_Shield_Shield>() == null)
            {
                if (characterBase.FindBuff<B_Shield_Shield>() != null)
                {
                    characterBase.FindBuff<B_Shield_Shield>().DetachBuff();
                }
                characterBase.AddBuff<B_Shield_Shield>(characterBase);
            }
        }
    }


    #endregion

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        // Zero movement every cast frame, so the caster stays in place during the 5-frame cast
        // even though canWalkAndCast is true.
        characterBase.characterController.DeltaMovement(Vector2.zero);
    }
}
