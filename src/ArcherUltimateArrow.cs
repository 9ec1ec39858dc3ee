/*
 * Defines an arrow that starts its loop animation at a random offset. When the owner's
 * S_Archer_Ultimate has card_UltimateSnipe, it doubles speed and damage, extends range by 25% and
 * stops colliding with scenery. SetProjectileModifiers casts projectileOwner to C_Archer, so the
 * owner must be of that type.
 */
using Bolt;
using UnityEngine;

public class ArcherUltimateArrow : ProjectileControllerArrows
{
    private int animFrames = 10;

    public ArcherUltimateArrow()
    {
        collideWithScenario = true;
        collideWithPlayers = true;
        affectedByVelScale = true;
    }

    public override void Start()
    {
        RandomAnimationFramePlayback();
        base.Start();
    }

    private void RandomAnimationFramePlayback()
    {
        // Picks one of ten start offsets, from 0 to 0.9 of normalized time.
        int AnimFrame = UnityEngine.Random.Range(0, animFrames);
        GetComponent<Animator>().Play("UltimateArrow_Loop", 0, 0.1f * AnimFrame);
    }

    public override void SetProjectileModifiers()
    {
        base.SetProjectileModifiers();
        if (((C_Archer)projectileOwner).GetComponent<S_Archer_Ultimate>().card_UltimateSnipe)
        {
            cardUltimateSnipeArrow();
        }
    }

    private void cardUltimateSnipeArrow()
    {
        //2 times faster
        projectileSpeed = projectileSpeed * 2;
        //25% more range
        maxTravelDistance = maxTravelDistance * 1.25f;
        // Example: range 14 becomes 17.5, and damage 25 becomes 50.
        damage = Mathf.RoundToInt(damage * 2);
        collideWithScenario = false;
    }
}
