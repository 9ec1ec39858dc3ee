/*
 * Timed positive buff on a sniper character that shows the character's eagle-vision effect object
 * while attached. For the owning player only, it also multiplies the camera's maximum mouse offset
 * by the skill's view ratio and sets BuildingArea.clearVision. On detach it hides the effect and
 * restores both.
 */
using UnityEngine;

public class B_Sniper_EagleVision : BuffBase
{
    private S_Sniper_EagleVision skillSniperEagle;

    public B_Sniper_EagleVision()
    {
        positiveEffect = true;
        canBeRemovedLocally = false;
        selfApliableLocal = false;
        duration = 4;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();

        // Kept in a field because EffectDetached needs the same skill to restore the default
        // offset.
        skillSniperEagle = buffOwner.FindSkill<S_Sniper_EagleVision>();

        (buffOwner as C_Sniper).eaglevisionEffect.SetActive(true);

        if (buffOwner.isMine)
        {
            // Example: a default offset of 3 with a maxViewRatio of 2 gives a maximum offset of 6
            // while the buff lasts.
            DynamicCamera.singleton.runTimeMaxMouseOffsetChange(skillSniperEagle.defaultCameraMaxOffset * skillSniperEagle.maxViewRatio);
            BuildingArea.clearVision = true;
        }
    }

    public override void EffectDetached()
    {
        base.EffectDetached();

        (buffOwner as C_Sniper).eaglevisionEffect.SetActive(false);

        if (buffOwner.isMine)
        {
            DynamicCamera.singleton.runTimeMaxMouseOffsetChange(skillSniperEagle.defaultCameraMaxOffset);
            BuildingArea.clearVision = false;
        }
    }
}
