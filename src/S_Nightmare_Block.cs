/*
 * A block skill whose reward depends on card_NightmareBlockHeal. Without the card, a block refunds
 * one charge of the linked basic attack, but only while it is below maxSkillCharge. With the card,
 * the server instead adds B_Nightmare_BlockHeal to the blocker. Blocked_Server does the server's
 * work, and Blocked_Controller repeats the refund on a non-server client's own copy.
 */
using UnityEngine;

public class S_Nightmare_Block : GenericBlockSkill
{
    private C_Nightmare nightmareCharacter;

    public S_Nightmare_BasicAttack attackSkill;

    public bool card_NightmareBlockHeal;

    public override void Configure()
    {
        base.Configure();

        skillCastType = SkillCastType.click;

        skillName = Localization.nightmare.s3Name;
        skillDescription = Localization.nightmare.s3Description;
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
    }

    public override void SkillButtonPressed()
    {
        base.SkillButtonPressed();
    }

    public override void Blocked_Server(CharacterBase Attacker)
    {
        base.Blocked_Server(Attacker);

        if (!card_NightmareBlockHeal)
        {
            // The cap check keeps chargesLeft from going above maxSkillCharge, which the basic
            // attack sets to 2.
            if (attackSkill.chargesLeft < attackSkill.maxSkillCharge)
            {
                attackSkill.RessetOneCharge();
            }
        }
        else
        {
            characterBase.AddBuff<B_Nightmare_BlockHeal>(characterBase);
        }
    }

    /// <summary>
    /// Mirrors the server's refund on a client's own copy; on the host the server's refund is the
    /// same copy.
    /// </summary>
    public override void Blocked_Controller()
    {
        base.Blocked_Controller();
        if (!card_NightmareBlockHeal && !BoltNetwork.isServer && attackSkill.chargesLeft < attackSkill.maxSkillCharge)
        {
            attackSkill.RessetOneCharge();
        }
    }

    private void OnValidate()
    {
    }
}
