/*
 * Runs a timed slow field counted in FixedUpdate ticks. Before loopFrames is reached, the server
 * gives each enemy within radius 2 the B_Sniper_GravitySlow buff, or restarts the one it already
 * has. When loopFrames is reached, removal starts with reason 1, which the server sends and
 * clients set locally. The DestroyProjectile override then spawns the SlowFieldEnd effect from
 * Resources and destroys through the base. Start casts projectileOwner to C_Sniper and lengthens
 * the field when the owner's S_Sniper_GravityExplode has card_MineDurationIncrease.
 */
using System;
using UnityEngine;

public class SniperSlowField : ProjectileController
{
    [System.NonSerialized]
    public int currentSkillFrames;
    public GameObject slowLoopEnd;

    //frame length of the slow field loop
    private int loopFrames = 240;

    [System.NonSerialized]
    public int playerLayer;
    private float radius = 2f;

    public SniperSlowField()
    {
        collideWithScenario = false;
        collideWithPlayers = false;
    }

    public override void Start()
    {
        playerLayer = MapInfo.playerLayerMask;
        //card increase the duration for 2 seconds
        if (((C_Sniper)projectileOwner).GetComponent<S_Sniper_GravityExplode>().card_MineDurationIncrease)
        {
            // Raises the loop from 240 to 360 frames. This happens in Start, before FixedUpdate
            // compares against it.
            loopFrames += 120;
        }
        base.Start();
    }

    private void FixedUpdate()
    {
        // Ticks 1 through loopFrames - 1 refresh the slow, and tick loopFrames, e.g. 240, starts
        // removal. Later ticks do nothing here.
        currentSkillFrames++;

        if (currentSkillFrames < loopFrames)
        {
            removeMovementCheck();
        }
        else if (currentSkillFrames == loopFrames)
        {
            if (BoltNetwork.isServer)
            {
                Send_ProjectileCallToRemove(1);
            }
            else
            {
                removeReasonID = 1;
                DestroyProjectile();
            }
        }
    }

    public void removeMovementCheck()
    {
        // Clients call this on every tick too, but only the server applies or refreshes the buff.
        if (BoltNetwork.isServer)
        {
            //get all the alive enemies in the projectile radius
            for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
            {
                CharacterBase enemy = Manager.singleton.AliveCharacters[i];
                if (!enemy.isAllyTo(projectileOwner) && !enemy.state.Dead)
                {
                    // The distance is measured from characterCenter to the field's position and is
                    // inclusive, so an enemy exactly 2 units away is affected.
                    if ((enemy.characterCenter - new Vector2(transform.position.x, transform.position.y)).magnitude <= radius)
                    {
                        //if the enemy does not have the buff and is not dead yet, add the buff
                        B_Sniper_GravitySlow gravitySlow = enemy.FindBuff<B_Sniper_GravitySlow>();
                        if (gravitySlow == null)
                        {
                            enemy.AddBuff<B_Sniper_GravitySlow>(projectileOwner);
                        }
                        else
                        {
                            //reset the stop watch to 0 to reset the effect
                            gravitySlow.elapsedTime = 0;
                        }
                    }
                }
            }
        }
    }

    public override void ProjectileBehaviour()
    {
        base.ProjectileBehaviour();
    }

    public override void PlayerHit_Server(CharacterBase[] hits)
    {
        base.PlayerHit_Server(hits);
    }

    public override void PlayerHit_Client(CharacterBase[] hits)
    {
        base.PlayerHit_Client(hits);
    }

    public override void ProjectileCollisionEnter(RaycastHit2D hit)
    {
        base.ProjectileCollisionEnter(hit);
    }

    public override void DestroyProjectile()
    {
        if (removeReasonID == 1)
        {
            // Both branches end in base.DestroyProjectile. Reason 1 only adds the end effect
            // first, and the reset keeps it from being spawned twice.
            removeReasonID = 0;

            //play the end animation and instantiate its own visual effect
            slowLoopEnd = Instantiate(Resources.Load("Projectiles/Sniper/SlowFieldEnd")) as GameObject;
            // The end effect is placed at the field's position and is not parented to the field,
            // so destroying the field leaves it in place.
            slowLoopEnd.transform.position = transform.position;

            base.DestroyProjectile();

        }
        else
        {
            base.DestroyProjectile();
        }
    }
}
