/*
 * Configures a held self-cast skill whose effect is a B_Sniper_EagleVision buff that the server
 * adds when the cast finishes. It records the camera's max offset when attached, so C_Sniper can
 * reset it on spawn and OnDestroy can restore it for the local player if it was changed.
 */
using UnityEngine;

public class S_Sniper_EagleVision : SkillBase 
{
    [System.NonSerialized]
    public float defaultCameraMaxOffset;
    public float maxViewRatio = 3;

    public override void Configure()
    {
        base.Configure();

        //DEFAULT SKILL SPECIFIC ATRIBUTES - CHANGE NOT MANDATORY
        cooldownTime = 10f;
        skillCastDurationFrames = 10;
        canWalkAndCast = false;
        skillType = SkillType.selfCast;
        skillCastType = SkillCastType.hold;
        skillName = Localization.sniper.s1Name;
        skillDescription = Localization.sniper.s1Description;
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
        // Read once here, so DynamicCamera.singleton must exist when the skill is attached.
        defaultCameraMaxOffset = DynamicCamera.singleton.maxOffset;
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);

        if (BoltNetwork.isServer)
        {
            characterBase.AddBuff<B_Sniper_EagleVision>(characterBase);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (characterBase.isMine)
        {
            if (DynamicCamera.singleton != null && DynamicCamera.singleton.maxOffset != defaultCameraMaxOffset)
            {
                DynamicCamera.singleton.runTimeMaxMouseOffsetChange(defaultCameraMaxOffset);
            }
        }
    }
}
