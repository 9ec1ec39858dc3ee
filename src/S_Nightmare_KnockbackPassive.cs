/*
 * A passive skill with no button action, used by the other skills through attachStunCheckToHit and
 * cardRefreshDashCharge. Its HUD overlay is tinted a translucent blue, filled completely, and its
 * input text is hidden. attachStunCheckToHit works only on the server, and adds
 * B_Nightmare_KnockbackStunCheck to a hit character only when it has none, so repeated hits do not
 * stack it. cardRefreshDashCharge refunds one basic-attack charge while below the cap.
 */
using UnityEngine;

public class S_Nightmare_KnockbackPassive : SkillBase
{
    public bool card_AddOneDashOnStun;

    public S_Nightmare_BasicAttack basic;

    public override void Configure()
    {
        base.Configure();

        cooldownTime = 0f;
        skillType = SkillType.passive;

        skillName = Localization.nightmare.s4Name;
        skillDescription = Localization.nightmare.s4Description;
    }

    public override void SkillButtonPressed()
    {
    }

    protected override void SkillHudSetted()
    {
        base.SkillHudSetted();
        skillHud.cooldownOverlay.color = new Color(Color.blue.r, Color.blue.g, Color.blue.b, 0.2f);
        skillHud.inputTextBox.gameObject.SetActive(false);
        SetCooldownOverlay(1f);
    }

    public void attachStunCheckToHit(CharacterBase hit)
    {
        if (BoltNetwork.isServer && hit.FindBuff<B_Nightmare_KnockbackStunCheck> () == null)
        {
            hit.AddBuff<B_Nightmare_KnockbackStunCheck>(this.characterBase);
        }
        else
        {
        }
    }

    public void cardRefreshDashCharge()
    {
        if (basic.chargesLeft < basic.maxSkillCharge)
        {
            basic.RessetOneCharge();
        }
    }
}
