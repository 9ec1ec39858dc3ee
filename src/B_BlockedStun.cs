/*
 * Negative stun buff lasting 0.5 seconds that can't be removed locally.
 */
using UnityEngine;

public class B_BlockedStun : BuffStunBase
{
    public B_BlockedStun()
    {
        duration = 0.5f;
        selfApliableLocal = false;
        positiveEffect = false;
        canBeRemovedLocally = false;
    }
}
