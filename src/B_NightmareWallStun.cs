/*
 * Stun buff for a C_Nightmare owner that lasts 1.2 seconds by default and, once attached, reads
 * two card flags from the owner's skills: one lengthens the stun to 1.5 seconds, the other
 * refreshes a dash charge. Attaching also shows red stunned text over the target, and both detach
 * paths destroy the hitWallEffect object.
 */
using UnityEngine;
using System;

public class B_NightmareWallStun : BuffStunBase
{
    public override void EffectAttached()
    {
        base.EffectAttached();
        // The owner must be a C_Nightmare, since this cast throws for any other type.
        if (((C_Nightmare)buffOwner).FindSkill<S_Nightmare_BasicAttack>().card_RecklessDashStun)
        {
            duration = 1.5f;
        }
        //This line makes sure dimensional dash recharge CD even if it's on cooldown when Nightmare touches the wall and gets stunned
        if (((C_Nightmare)buffOwner).FindSkill<S_Nightmare_KnockbackPassive>().card_AddOneDashOnStun)
        {
            ((C_Nightmare)buffOwner).FindSkill<S_Nightmare_KnockbackPassive>().cardRefreshDashCharge();
        }
        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.stunnedStatus, Color.red);
    }

    public GameObject hitWallEffect;

    public B_NightmareWallStun()
    {
        duration = 1.2f;
        selfApliableLocal = false;
        positiveEffect = false;
        canBeRemovedLocally = false;
    }

    public override void EffectDetached()
    {
        base.EffectDetached();
        if (hitWallEffect != null)
            Destroy(hitWallEffect);
    }

    public override void EffectDetachedForced()
    {
        base.EffectDetachedForced();
        Destroy(hitWallEffect);
    }
}
