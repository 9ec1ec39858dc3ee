/*
 * Target-position skill that, on the server, knocks the caster's enemies away from the clicked
 * point. At attach the server creates a free-standing lag-compensated circle collider of radius 2.
 * At cast end it moves that collider to the target and checks the caster's enemies against it
 * using the latency recorded at cast start. Each character hit is pushed 2.5 units directly away
 * from the collider's position.
 */
using UnityEngine;

public class S_KnockBackTest : SkillTargetPosition
{
    private LagCompensatedHitColliders explosionHitCollider;
    private float explosionRadius = 2;
    private float KnockBackDistance = 2.5f;

    public override void Configure()
    {
        base.Configure();
        isMovementAbility = false;
        cooldownTime = 1;

        skillCastDurationFrames = 1;

        //Can Walk?
        canWalkAndCast = true;

        skillName = "KnockBackTeste";
        skillDescription = "Apply knockback for enemies in the radius";
    }

    public override void SkillAttached()
    {
        base.SkillAttached();

        // Only the server builds the collider, so explosionHitCollider stays null on clients and
        // only the server uses it.
        if (BoltNetwork.isServer)
        {
            GameObject hitColliderObject = new GameObject("HitCollider");
            CircleCollider2D circCol = hitColliderObject.AddComponent<CircleCollider2D>();
            circCol.radius = explosionRadius;

            explosionHitCollider = hitColliderObject.AddComponent<LagCompensatedHitColliders>();
        }
    }

    // The hit collider has no parent, so it goes with the skill.
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (explosionHitCollider != null)
        {
            Destroy(explosionHitCollider.gameObject);
        }
    }

    #region input/flow

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);

        if (BoltNetwork.isServer)
        {
            explosionHitCollider.transform.position = cmd.Input.SkillTargetPosition;
            explosionHitCollider.SetCharacterListToCheck_Enemies(characterBase);

            // Hits are checked against positions rewound by latencyAtStartCast rather than the
            // current ones.
            CharacterHits(explosionHitCollider.CheckForLagCompensatedHits(latencyAtStartCast));
            explosionHitCollider.Clear();
        }
    }

    #endregion

    private void CharacterHits(CharacterBase[] hits)
    {
        // A null result means nothing was hit, so nothing is pushed.
        if (hits != null)
        {
            for (int k = 0; k < hits.Length; k++)
            {
                // The direction runs from the collider to the hit character's collider centre and
                // is normalized, then scaled: a character 1 unit to the right of the point gets a
                // push of (2.5, 0).
                hits[k].AddKnockbackDistance((hits[k].characterCollider.bounds.center - explosionHitCollider.transform.position).normalized * KnockBackDistance);
            }
        }
    }
}
