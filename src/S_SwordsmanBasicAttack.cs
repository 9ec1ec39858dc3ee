/*
 * Swordsman basic melee attack with up and air-down variants. Starting a cast fires one of the A0
 * to A3 state triggers by attack type, which C_Swordsman maps to attack sounds; hits are checked
 * only in the first frames of the cast, and each hit plays a kill or hit confirm sound.
 */
using UnityEngine;

public class S_SwordsmanBasicAttack : SkillMeleeAttack
{
    public override void Configure()
    {
        base.Configure();
        skillDamage = 9;
        hitUltimatePointsReward = 4;
        allowUpAttack = true;
        allowAirDownAttack = true;
        upAttackVerticalSpeed = 5;
        downAttackVerticalSpeed = 4;
        attackHorizontalSpeed = 3.0f;
        airAttackHorizontalSpeed = 6f;
        meleeKnockbackDistance = 1.5f;
        isMeleeAttack = true;
        dontPlayRefreshSound = true;
        cooldownTime = 1f;
        skillCastDurationFrames = 12;
        skillType = SkillBase.SkillType.selfCast;
        skillCastType = SkillBase.SkillCastType.click;
        canWalkAndCast = false;
        skillName = Localization.swordsman.s0Name;
        skillDescription = Localization.swordsman.s0Description;
    }

    #region Callbacks
    protected override void MeleeSkillStartCast(CharacterCommands cmd, SkillMeleeAttack.AttackType aType)
    {
        // An attack type not listed here fires no trigger.
        switch (aType)
        {
            case SkillMeleeAttack.AttackType.upAttack:
                characterBase.state.A1();
                break;
            case SkillMeleeAttack.AttackType.airDownAttack:
                characterBase.state.A3();
                break;
            case SkillMeleeAttack.AttackType.landedAttack:
                characterBase.state.A0();
                break;
            case SkillMeleeAttack.AttackType.airAttack:
                characterBase.state.A2();
                break;
        }
    }

    protected override bool MeleeCheckHitThisFrame(CharacterCommands cmd)
    {
        // Air-down attacks check for hits on frames 0 to 10, every other type on frames 0 to 5;
        // frame 8, for example, counts only for air-down.
        if (attackType == SkillMeleeAttack.AttackType.airDownAttack)
        {
            if (skillLocalFrame < 11)
                return true;
        }
        //This is the default case
        else if (skillLocalFrame < 6)
        {
            return true;
        }
        return false;
    }

    protected override void MeleeCharacterHit(CharacterBase charHit)
    {
        // The Dead flag is read after the base hit handling has run.
        base.MeleeCharacterHit(charHit);
        //Kill Confirm sound
        if (charHit.state.Dead)
            characterBase.HitConfirmSoundPlayback((int)CommonSounds.confirmKill);
        else
            characterBase.HitConfirmSoundPlayback((int)CommonSounds.confirmHit);

    }
    #endregion
}
