/*
 * Ultimate self-cast for the shield character. At cast start it resets the overdrive timer, clears
 * the ally-shield skill's cooldown if one is running, adds the ultimate effect buff on the server
 * and calls state.S1(). The caster is held still for the 45-frame cast, and at the end
 * state.ExtraState is set to 1.
 */
using UnityEngine;

public class S_SHIELD_OverDrive : UltimateSelfCast
{
    public S_SHIELD_GiveAllyShield allyShieldScript;

    public override void Configure()
    {
        base.Configure();
        isMeleeAttack = true;
        skillCastDurationFrames = 45;
        applyCooldownAtStartCast = true;
        skillType = SkillType.selfCast;
        canWalkAndCast = false;

        skillCastType = SkillCastType.click;

        skillName = Localization.shield.ultName;
        skillDescription = Localization.shield.ultDescription;
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        (characterBase as C_SHIELD).overdriverTimer = 0;

        // The reset is only needed when the ally-shield skill is cooling down, which makes it
        // usable at once.
        if (allyShieldScript.isInCooldown == true)
        {
            allyShieldScript.RessetSkill();
        }

        if (BoltNetwork.isServer)
        {
            // Only the server adds buffs.
            characterBase.AddBuff<B_UltimateEffect>(characterBase);
        }

        characterBase.state.S1();
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);

        characterBase.state.ExtraState = 1;
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        characterBase.characterController.DeltaMovement(Vector2.zero);
    }
}
