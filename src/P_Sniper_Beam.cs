/*
 * Implements the sniper's basic attack beam. SetProjectile hides the beam and launches a
 * SniperBoltTravelEffect that re-enables it on arrival, and since Unity holds Start back until the
 * object is active, damage from the owner's cards and the shot sound are worked out only then. The
 * beam then ages through its start, extension and stay phases, finds enemies through
 * lag-compensated checks, and on the server deals damage, knockback and ultimate points.
 */
using UnityEngine;
using Bolt;
using System;

public class P_Sniper_Beam : ProjectileController 
{
    public AudioClip[] BeamSounds;

    public float maxBeamLenght = 4;
    public float beamStartDuration = 0.25f;
    public float beamExtentDuration = 0.25f;
    public float beamStayDuration = 0.35f;
    public float beamKnockbackDistance = 0.65f;
    [ReadOnly]
    private float livingTime;

    [ReadOnly]
    public float maxScale;
    [ReadOnly]
    public float scaleVariationCoef;
    [ReadOnly]
    public float defaultScale;

    private float cardMaxDistance = 20f;
    [System.NonSerialized]
    public int projectileDamage = 15;

    public P_Sniper_Beam()
    {
        collideWithScenario = false;
        collideWithPlayers = true;
    }

    public override void SetProjectile(float latency, CharacterBase projOwner, int uniqueID)
    {
        base.SetProjectile(latency, projOwner, uniqueID);

        // Hidden until the travel effect reaches it.
        gameObject.SetActive(false);

        C_Sniper sniperCharacter = projectileOwner as C_Sniper;

        SniperBoltTravelEffect travelEffect = Instantiate(sniperCharacter.BoltTravelPrefab).GetComponent<SniperBoltTravelEffect>();
        travelEffect.Initialize(sniperCharacter, this);
    }

    public override void Start()
    {
        if (collideWithPlayers)
        {
            lagCompensatedHit = gameObject.AddComponent<LagCompensatedHitColliders>();
            lagCompensatedHit.SetCharacterListToCheck_Enemies(projectileOwner);
        }

        // Example with base 15: MoveDownAtkUp alone gives round(15 × 1.15) = 17. ForesightBeam
        // first cuts 15 by round(5.25) = 5 to 10, then adds distance / 20 capped at 1.5: at 10
        // units 10 × 1.5 = 15, at 40 units 10 × 2.5 = 25.
        float damageMultiplier = 1;

        if (projectileOwner.FindSkill<S_Sniper_BasicAttack>().card_MoveDownAtkUp)
        {
           damageMultiplier += 0.15f;
        }
        if (projectileOwner.FindSkill<S_Sniper_BasicAttack>().card_SpeedUpOnHit)
        {
            damageMultiplier -= 0.1f;
        }
        if (projectileOwner.FindSkill<S_Sniper_BasicAttack>().card_ForesightBeam)
        {
            projectileDamage -= Mathf.RoundToInt(projectileDamage * 0.35f);
            damageMultiplier += ForesightBeamDistanceCalculate();
        }

        this.projectileDamage = Mathf.RoundToInt(projectileDamage * damageMultiplier);

        int beamSound = 0;
        if(!(projectileOwner as C_Sniper).ultimateActive)
        {
            beamSound = 0;
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so the ultimate picks sound 1 or 2;
            // BeamSounds needs at least three clips.
            beamSound = UnityEngine.Random.Range(1,3);
        }
        SoundManager.PlayOneShotAudioAtObject(this.gameObject, BeamSounds[beamSound],0.4f, SoundManager.MixerGroups.Player);
    }

    public override void ProjectileBehaviour()
    {
        base.ProjectileBehaviour();

        livingTime += BoltNetwork.frameDeltaTime;

        if (livingTime > beamStartDuration + beamExtentDuration + beamStayDuration)
        {
            // Pulled back to the end of the extension phase before destruction, so the movement
            // block below still runs in this frame.
            livingTime = beamStartDuration + beamExtentDuration;
            DestroyProjectile();
        }

        if (livingTime > beamStartDuration)
        {
            ProjectileDeltaMovement(Vector2.zero);
        }
    }

    public override void PlayerHit_Server(CharacterBase[] hits)
    {
        for (int i = 0; i < hits.Length; i++)
        {
            // Each target takes the damage and a push of beamKnockbackDistance along the beam's z
            // angle, and each one grants the owner 4 ultimate points.
            hits[i].DealDamage(projectileOwner, projectileDamage, true, true);
            hits[i].AddKnockbackDistance(AuxiliarMethods.AngleDegreesToNormalizedVector(transform.localRotation.eulerAngles.z) * beamKnockbackDistance);
            projectileOwner.AddUltimatePoints(4);
        }

        if (hits != null && projectileOwner.FindBuff<B_Sniper_HitSpeed>() == null && projectileOwner.FindSkill<S_Sniper_BasicAttack>().card_SpeedUpOnHit)
        {
            projectileOwner.AddBuff<B_Sniper_HitSpeed>(projectileOwner);
        }

        base.PlayerHit_Server(hits);
    }

    public override void PlayerHit_Client(CharacterBase[] hits)
    {
        base.PlayerHit_Client(hits);

        foreach (CharacterBase c in hits)
        {
            // Client feedback only: sound 1 when the target's health is at or below the damage, as
            // a predicted kill, otherwise sound 0.
            if (c.state.HealthRemaining <= projectileDamage)
            {
                projectileOwner.effectsAudioSource.PlayOneShot(hitConfirmSounds[1]);
            }
            else
            {
                projectileOwner.effectsAudioSource.PlayOneShot(hitConfirmSounds[0]);
            }
        }
    }

    private float ForesightBeamDistanceCalculate()
    {
        // Distance from owner to beam when Start runs, scaled so 20 units adds 1 and capped at
        // 1.5.
        float distance = (projectileOwner.transform.position - transform.position).magnitude;
        Debug.LogError(Mathf.Clamp(distance / cardMaxDistance, 0, 1.5f));
        return Mathf.Clamp(distance / cardMaxDistance,0,1.5f);
    }

    void OnValidate()
    {
        defaultScale = transform.localScale.y;
        maxScale = maxBeamLenght / gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
        scaleVariationCoef = (maxBeamLenght - transform.localScale.y) / beamExtentDuration;
    }
}
