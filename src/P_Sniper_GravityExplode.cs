/*
 * Times a gravity explosion in fixed-update frames: 15 frames after it appears it resolves hits
 * once, and from frame 45 it is removed. The server applies damage and ultimate points and then
 * requests a slow field at its own position; clients only play hit sounds. The hit list comes from
 * a lag-compensated check against the owner's enemies, using the latency recorded at start.
 */
using UnityEngine;
using Bolt;

public class P_Sniper_GravityExplode : ProjectileController 
{
    [System.NonSerialized]
    public int currentSkillFrames;
    [System.NonSerialized]
    public int totalSkillFrames;

    private int startFrames = 15;
    private int explodeFrames = 30;

    [System.NonSerialized]
    public int projectileDamage = 10;
    [System.NonSerialized]
    public int playerLayer;

    public P_Sniper_GravityExplode()
    {
        collideWithScenario = false;
        collideWithPlayers = false;
    }

    public override void Start()
    {
        // The hit checker is created here so it exists before FixedUpdate reaches startFrames.
        lagCompensatedHit = gameObject.AddComponent<LagCompensatedHitColliders>();
        lagCompensatedHit.SetCharacterListToCheck_Enemies(projectileOwner);

        totalSkillFrames = startFrames + explodeFrames;
        // The same mask the mine uses for its overlap queries.
        playerLayer = MapInfo.playerLayerMask;

        if (((projectileOwner as C_Sniper).GetComponent<S_Sniper_GravityExplode>()).card_MineDurationIncrease)
        {
            // With the card the damage drops from 10 to round(6.0) = 6.
            projectileDamage = Mathf.RoundToInt(projectileDamage*0.6f);
        }

        base.Start();
    }

    void FixedUpdate()
    {
        currentSkillFrames++;

        if (currentSkillFrames == startFrames)
        {
            if (BoltNetwork.isServer)
            {
                gravExplodeHits(lagCompensatedHit.CheckForLagCompensatedHits(this.latencyAtStart));
            }
            else
            {
                hitConfirmPlayback_Client(lagCompensatedHit.CheckForLagCompensatedHits(this.latencyAtStart));
            }
        }

        else if (currentSkillFrames >= totalSkillFrames)
        {
            if (BoltNetwork.isServer)
            {
                // The server requests removal across the network; a client destroys its own copy.
                Send_ProjectileCallToRemove();
            }
            else
            {
                DestroyProjectile();
            }
        }
    }

    void gravExplodeHits(CharacterBase[] hits)
    {
        if (hits != null)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                // Targets already dead are skipped, so each living target receives one damage call
                // and adds 3 ultimate points.
                if (!hits[i].state.Dead)
                {
                    hits[i].DealDamage(projectileOwner, this.projectileDamage, true, true);
                    projectileOwner.AddUltimatePoints(3);
                    // Read after the damage is dealt: a kill has already marked the target dead.
                    if (hits[i].state.Dead)
                    {
                        projectileOwner.effectsAudioSource.PlayOneShot(hitConfirmSounds[1]);
                    }
                    else
                    {
                        projectileOwner.effectsAudioSource.PlayOneShot(hitConfirmSounds[0]);
                    }
                }
            }
        }
        // The field is requested even when the hit list is null or empty.
        SpawnField(transform.position);
    }

    private void SpawnField(Vector2 positinToSpawn)
    {
        // The id is one past the skill count, outside every skill slot;
        // C_Sniper.ReceivedProjectileTargetPosition turns id 7 into a slow field.
        projectileOwner.CreateProjectileTargetDirection(positinToSpawn, transform.position, (projectileOwner.characterSkills.Length + 1));
    }

    void hitConfirmPlayback_Client(CharacterBase[] hits)
    {
        if (hits != null)
        {
            foreach (CharacterBase c in hits)
            {
                // Targets at 10 health or less play the kill sound.
                if (c.state.HealthRemaining <= 10)
                {
                    projectileOwner.effectsAudioSource.PlayOneShot(hitConfirmSounds[1]);
                }
                else
                {
                    projectileOwner.effectsAudioSource.PlayOneShot(hitConfirmSounds[0]);
                }
            }
        }
    }
}
