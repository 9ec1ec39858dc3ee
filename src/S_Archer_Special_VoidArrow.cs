/*
 * The void special arrow: a zero-frame toggle with an eight-second cooldown not applied at cast
 * start. It shows the archer's s2 name and description, and its ProjectileCreated only defers to
 * the base hook.
 */
using UnityEngine;

public class S_Archer_Special_VoidArrow : SpecialArrowSkill
{
    public GameObject voidPrison;
    public bool card_BlotTheSun;

    [System.NonSerialized]
    public float firstArrowWallAngle = 18f;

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

    protected override void ProjectileCreated(ProjectileController projectile)
    {
        base.ProjectileCreated(projectile);
    }
}
