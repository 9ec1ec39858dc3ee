/*
 * Negative stun buff lasting a quarter second that can't be removed locally.
 */
using UnityEngine;

public class B_ScatteredStun : BuffStunBase
{
    public B_ScatteredStun()
    {
        duration = 0.25f;
        selfApliableLocal = false;
        positiveEffect = false;
        canBeRemovedLocally = false;
    }
}
