/*
 * Self-cast ultimate that shields the caster's team. At cast start it calls state.S2() and, on the
 * server, adds buff id 21 to the caster. At cast end it applies the cooldown. On the server, it
 * then goes through every alive character that isAllyTo reports as an ally, detaches any
 * B_Shield_Shield found in that character's children, and adds buff id 20.
 */
using UnityEngine;
using System;

public class S_Shield_Ultimate : UltimateSelfCast
{
    [NonSerialized]
    public C_SHIELD shieldCharacter;
    [NonSerialized]
    public B_Shield_Shield shieldBuff;

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 45;

        canWalkAndCast = false;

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

        if (BoltNetwork.isServer)
        {
            // Buffs are added only on the server, here by numeric id rather than by type.
            characterBase.AddBuff(characterBase, 21);
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        ApplyCooldown();

        if (BoltNetwork.isServer)
        {
            // The list is read at cast end, so allies alive at that moment are covered.
            foreach (CharacterBase c in Manager.singleton.AliveCharacters)
            {
                if (c.isAllyTo(characterBase))
                {
                    if (c.GetComponentInChildren<B_Shield_Shield>() != null)
                    {
                        c.GetComponentInChildren<B_Shield_Shield>().DetachBuff();
                    }
                    c.AddBuff(characterBase, 20);
                }
            }
        }
    }
    #endregion
}
