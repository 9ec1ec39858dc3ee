/*
 * Passive swordsman skill with no cooldown whose button does nothing; its HUD slot gets a faint
 * blue overlay held at 1 and its input text box is hidden.
 */
using UnityEngine;

public class S_Swordsman_DJumpPassive : SkillBase
{
    public override void Configure()
    {
        base.Configure();
        cooldownTime = 0;
        skillType = SkillBase.SkillType.passive;
        skillName = Localization.swordsman.s4Name;
        skillDescription = Localization.swordsman.s4Description;
    }

    //We override this so pressing the passive key won't activate it
    public override void SkillButtonPressed()
    {
    }

    protected override void SkillHudSetted()
    {
        base.SkillHudSetted();
        // Alpha 0.2 keeps the blue tint faint over the icon.
        skillHud.cooldownOverlay.color = new Color(Color.blue.r, Color.blue.g, Color.blue.b, 0.2f);
        skillHud.inputTextBox.gameObject.SetActive(false);
        SetCooldownOverlay(1f);
    }
}
