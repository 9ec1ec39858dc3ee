/*
 * A 1.5-second negative stun on BuffStunBase that is marked neither removable nor self-appliable
 * locally.
 */
using UnityEngine;

public class B_OverdriveEndStun : BuffStunBase
{
    public B_OverdriveEndStun()
    {
        duration = 1.5f;
        selfApliableLocal = false;
        positiveEffect = false;
        canBeRemovedLocally = false;
    }
}
