/*
 * A 1.5-second negative stun; when it detaches on the server, it first calls AddBuff on the target
 * with the same owner and 4, then runs the base detach.
 */
using UnityEngine;

public class B_SHIELD_ExplosionStun : BuffStunBase
{
    public B_SHIELD_ExplosionStun()
    {
        duration = 1.5f;
        selfApliableLocal = false;
        positiveEffect = false;
        canBeRemovedLocally = false;
    }

    public override void DetachBuff()
    {
        if (BoltNetwork.isServer)
        {
            this.buffTarget.AddBuff(buffOwner, 4);
        }
        base.DetachBuff();
    }
}
