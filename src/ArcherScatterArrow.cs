/*
 * Defines an arrow that, when ProjectileCollisionEnter fires, creates a follow-up event with skill
 * id 10 at the hit point, aimed along the surface normal, and then destroys itself. C_Archer
 * routes id 10 to S_Archer_Special_ScatterArrow.ScatteredArrows together with the unique id.
 * scatterArrowSkill has to be assigned before a server-side hit, because the server branch reads
 * scatteredArrowsCount.
 */
using Bolt;
using UnityEngine;

public class ArcherScatterArrow : ProjectileControllerArrows
{
    [System.NonSerialized]
    public AudioSource scatterSound;
    [System.NonSerialized]
    public S_Archer_Special_ScatterArrow scatterArrowSkill;
    public AudioClip[] scatterSoundsList;

    public ArcherScatterArrow()
    {
        collideWithScenario = true;
        collideWithPlayers = true;
        affectedByVelScale = true;
    }

    public override void Start()
    {
       scatterSound = GetComponent<AudioSource>();
        base.Start();
    }

    public override void ProjectileCollisionEnter(RaycastHit2D hit)
    {
        Vector2 direction = hit.normal;
        // Moving 0.2 units out along the normal keeps the spawn point off the surface that was
        // hit.
        Vector2 fixedPosition = hit.point + (hit.normal.normalized * 0.2f);

        if (BoltNetwork.isServer)
        {      
            // The event takes the volley's first id; the ids after it are reserved for the other
            // scattered arrows, which use consecutive ids from there.
            projectileOwner.CreateProjectileTargetDirectionControllerPredicted(fixedPosition, direction, 10);
            // For a count of 5 the loop runs for i = 1 to 4, drawing four more ids after the one
            // the event used.
            for(int i = 1; i < scatterArrowSkill.scatteredArrowsCount; i ++)
            {
                Manager.singleton.ServerGetCurrentProjectileID();
            }
        }
        else
        {
            // A client creates the event only when it controls the owner.
            if (projectileOwner.isMine && projectileOwner.entity.hasControl)
            {
                projectileOwner.CreateProjectileTargetDirectionControllerPredicted(fixedPosition, direction, 10);
            }
        }

        DestroyProjectile();
    }
}
