/*
 * A stun used by the assassin's shadow switch. While attached, it hides the target's sprite, makes
 * it untouchable and registers itself on the owner's S_Assassin_ShadowSwitch skill. Peers other
 * than the owner also trigger the swap animation on the marked target's shadow marks. On detach,
 * the target is restored, and the server adds a B_Assassin_ShadowSwitchSlow from the same owner.
 */
using UnityEngine;

public class B_Assassin_ShadowMarkStun : BuffStunBase
{
    public B_Assassin_ShadowMarkStun() : base()
    {
        duration = 0f;
        selfApliableLocal = true;
        positiveEffect = false;
        canBeRemovedLocally = false;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();

        buffTarget.spriteRenderer.enabled = false;
        buffTarget.isUntouchable = true;
        //reference skill
        S_Assassin_ShadowSwitch sShadowSwitch = buffOwner.FindSkill<S_Assassin_ShadowSwitch>();
        sShadowSwitch.stunBuffReference = this;

        //Trigger animations if not owner, owner trigger animations on his simulation
        if(!buffOwner.isMine)
        {
            if(sShadowSwitch.shadowMarkTarget != null)
            {
                 sShadowSwitch.shadowMarkTarget.shadowMarkTop.GetComponent<Animator>().SetTrigger("Swapping");
                 sShadowSwitch.shadowMarkTarget.shadowMarkBtm.GetComponent<Animator>().SetTrigger("Swapping");
            }
        }
    }

    public override void EffectDetached()
    {
        base.EffectDetached();

        buffTarget.isUntouchable = false;
        buffTarget.spriteRenderer.enabled = true;

        // Only the server adds the follow-up slow, so other peers never add it from here.
        if (BoltNetwork.isServer)
        {
            buffTarget.AddBuff<B_Assassin_ShadowSwitchSlow>(buffOwner);
        }
    }
}
