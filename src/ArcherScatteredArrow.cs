/*
 * Defines the child arrows of a scatter shot. They bounce off scenery by flipping velocity
 * components, and they end when they touch the same collider twice in a row. Destroyed adds a
 * half-scale hit effect. Damage and targets depend on the card_BlotTheSun and card_ScatterHeal
 * flags of the owner's S_Archer_Special_ScatterArrow, which SetProjectileModifiers caches in
 * scatterRef. SetLagCompensatedCollider and CharacterHitServer read scatterRef later. With
 * card_ScatterHeal, allies can be hit and gain B_Archer_ScatterHeal.
 */
using Bolt;
using UnityEngine;

public class ArcherScatteredArrow : ProjectileControllerArrows
{
    [System.NonSerialized]
    public AudioSource scatteredSound;
    public AudioClip[] scatteredSoundsArray;

    private S_Archer_Special_ScatterArrow scatterRef;

    /// <summary>
    /// Holds the collider of the previous bounce. A second consecutive contact with it ends the
    /// arrow instead of bouncing again.
    /// </summary>
    private Collider2D lastColliderBounced;

    /// <summary>
    /// Number of animation frames
    /// </summary>
    private int animFrames = 4;

    public ArcherScatteredArrow()
    {
        collideWithScenario = true;
        collideWithPlayers = true;
        affectedByVelScale = true;
    }

    public override void SetProjectileModifiers()
    {
        base.SetProjectileModifiers();

        scatterRef = projectileOwner.FindSkill<S_Archer_Special_ScatterArrow>();

        if (scatterRef.card_BlotTheSun)
        {
            // The two cuts stack on the already reduced value. Example: 100 becomes 70, then 70 *
            // 0.15 = 10.5 rounds to 10, giving 60.
            damage = damage - Mathf.RoundToInt(damage * 0.3f);
        }

        if (scatterRef.card_ScatterHeal)
        {
            damage = damage - Mathf.RoundToInt(damage * 0.15f);
        }
    }

    public override void Start()
    {
        scatteredSound = GetComponent<AudioSource>();
        RandomAnimationFramePlayback();
        base.Start();
    }

    protected override void SetLagCompensatedCollider()
    {
        if (scatterRef.card_ScatterHeal)
        {
            lagCompensatedHit.SetCharacterListToCheck_EveryoneExceptAttacker(projectileOwner);
        }
        else
        {
            lagCompensatedHit.SetCharacterListToCheck_Enemies(projectileOwner);
        }
    }

    protected override void CharacterHitServer(CharacterBase hit)
    {
        base.CharacterHitServer(hit);
        if (scatterRef.card_ScatterHeal && hit.isAllyTo(projectileOwner))
        {
            hit.AddBuff<B_Archer_ScatterHeal>(projectileOwner);
        }
    }

    public override void ProjectileCollisionEnter(RaycastHit2D hit)
    {
        //if the collider is the same as the one it just hit destroy it
        if(hit.collider == lastColliderBounced)
        {
            DestroyProjectile();
            return;
        }

        lastColliderBounced = hit.collider;

        Vector2 normal = hit.normal; 

        // A diagonal normal has both components non-zero and flips both axes, which sends the
        // arrow straight back.
        if(normal.x != 0)
        {
            //hit a wall, bounce on the X
            projectileMovement = new Vector2(-projectileMovement.x, projectileMovement.y);
        }

        if (normal.y != 0)
        {
            //hit a floor, bounce on the Y
            projectileMovement = new Vector2(projectileMovement.x, -projectileMovement.y);
        }

        // Integer Random.Range excludes the upper bound, so the index covers the whole array. The
        // clip plays at volume 0.6.
        int indexSound = UnityEngine.Random.Range(0, scatteredSoundsArray.Length);
        scatteredSound.PlayOneShot(scatteredSoundsArray[indexSound], 0.6f);

        //rotate the projectile for the correct angle
        transform.eulerAngles = new Vector3(0, 0, AuxiliarMethods.AngleBetweenPointsDegrees(Vector2.zero, projectileMovement));
        //move the projectile a fixed distance so it does not get inside the wall it just bounced
        Vector3 bounceForce = projectileMovement * 0.02f;
        // The nudge is 0.02 times the new movement. For example, movement (10, -5) moves the arrow
        // by (0.2, -0.1).
        transform.position = transform.position + bounceForce;
    }

    private void RandomAnimationFramePlayback()
    {
        // Starts the loop at normalized time 0, 0.1, 0.2 or 0.3, which varies the animation phase
        // between arrows.
        int AnimFrame = UnityEngine.Random.Range(0, animFrames);
        GetComponent<Animator>().Play("Arrow_Scattered_Loop", 0, 0.1f * AnimFrame);
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        // Runs after base.Destroyed and spawns an arrowHit effect scaled to half size, with the
        // arrow's rotation.
        GameObject efx = Instantiate(arrowHit, transform.position, transform.rotation);
        efx.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        efx.transform.rotation = gameObject.transform.rotation;
    }

}
