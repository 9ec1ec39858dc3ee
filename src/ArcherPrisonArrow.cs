/*
 * Moves an arrow in a straight line by a fixed per-tick step, computed once in Start from the z
 * rotation, projectileSpeed and BoltNetwork.frameDeltaTime. It adds up the distance travelled and
 * destroys the arrow once it passes maxTravelDistance. When ProjectileCollisionEnter fires, it
 * creates a follow-up projectile with skill id 11 at the hit point and removes itself. After a
 * player hit, the server requests removal and clients destroy the arrow locally.
 */
using UnityEngine;

public class ArcherPrisonArrow : ProjectileController {

    [System.NonSerialized]
    public Vector2 deltaMovemet;

    [System.NonSerialized]
    public float distanceTraveled;

    public float maxTravelDistance = 14;

    public ArcherPrisonArrow()
    {
        collideWithScenario = false;
        collideWithPlayers = true;
    }

    public override void Start()
    {
        deltaMovemet = AuxiliarMethods.AngleDegreesToNormalizedVector(transform.eulerAngles.z);
        // Example: speed 20 with a 1/60 s frame gives a step of about 0.333 units, so the default
        // 14-unit limit is passed after about 42 ticks.
        deltaMovemet = deltaMovemet * projectileSpeed * BoltNetwork.frameDeltaTime;
        base.Start();
    }

    public override void ProjectileBehaviour()
    {
        base.ProjectileBehaviour();
        ProjectileDeltaMovement(deltaMovemet);

        distanceTraveled += deltaMovemet.magnitude;

        if(distanceTraveled > maxTravelDistance)
        {
            if (BoltNetwork.isServer)
            {
                SpawnPrison(transform.position);
            }

            DestroyProjectile();
        }
    }

    public override void PlayerHit_Server(CharacterBase[] hits)
    {
        base.PlayerHit_Server(hits);

        for (int i = 0; i < hits.Length; i++)
        {
            SpawnPrison(hits[i].gameObject.GetComponent<BoxCollider2D>().bounds.center);
            Send_ProjectileCallToRemove();
        }
    }

    public override void PlayerHit_Client(CharacterBase[] hits)
    {
        base.PlayerHit_Client(hits);
        DestroyProjectile();
    }

    public override void ProjectileCollisionEnter(RaycastHit2D hit)
    {
        base.ProjectileCollisionEnter(hit);
 
        Vector2 direction = hit.normal;
        // Offsetting 0.2 units along the normal starts the new projectile just outside the
        // surface, pointing along the normal.
        Vector2 fixedPosition = hit.point + (hit.normal.normalized * 0.2f);

        // Both the server and a client that controls the owner create the follow-up, so the owner
        // gets its predicted copy without waiting for the server.
        if (BoltNetwork.isServer)
        {
            projectileOwner.CreateProjectileTargetDirectionControllerPredicted(fixedPosition, direction, 11);
        }
        else
        {
            if (projectileOwner.isMine && projectileOwner.entity.hasControl)
            {
                projectileOwner.CreateProjectileTargetDirectionControllerPredicted(fixedPosition, direction, 11);
            }
        }

        DestroyProjectile();

    }

    private void SpawnPrison(Vector2 positinToSpawn)
    {
        return;
    }
}
