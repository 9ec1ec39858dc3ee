/*
 * Sets the base flags so this arrow collides with scenery and players, with affectedByVelScale on.
 */
using Bolt;
using UnityEngine;

public class ArcherBasicArrow : ProjectileControllerArrows
{

    public ArcherBasicArrow()
    {
        collideWithScenario = true;
        collideWithPlayers = true;
        affectedByVelScale = true;
    }

}
