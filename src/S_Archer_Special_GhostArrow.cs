/*
 * The ghost special arrow: a zero-frame toggle with an eight-second cooldown that is not applied
 * at cast start, plus the card_GhostSpeed flag.
 */
using UnityEngine;

public class S_Archer_Special_GhostArrow : SpecialArrowSkill
{
    public bool card_GhostSpeed;

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 0;
        canWalkAndCast = true;
        applyCooldownAtStartCast = false;

        cooldownTime = 8;

        skillCastType = SkillCastType.toggle;

        skillName = Localization.archer.s2Name;   
        skillDescription = Localization.archer.s2Description;
    }
}
