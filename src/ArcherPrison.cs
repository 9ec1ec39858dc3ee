/*
 * Runs a timed prison zone counted in FixedUpdate ticks. After startFrames it enables the
 * remaining collider. During the loop window it adds buff 6 to players inside a small circle, and
 * it later detaches their B_SkillSilence once they move away. When the loop ends it starts removal
 * with reason 1: the server sends the reason, and clients apply it locally. The DestroyProjectile
 * override turns reason 1 into releasing the victims, disabling the box colliders and triggering
 * the Ended animation. debuffList is the state shared between the steps that add and release
 * victims.
 */
using UnityEngine;
using System;

public class ArcherPrison : ProjectileController
{
    [System.NonSerialized]
    public int currentSkillFrames;

    [System.NonSerialized]
    public int totalSkillFrames;

    [System.NonSerialized]
    private CircleCollider2D removeCheck;

    [System.NonSerialized]
    public int playerLayer;

    public BoxCollider2D remaining;

    //frame lenght of each stage of the prison animation 
    private int startFrames = 40;
    private int loopFrames = 240;
    private int endFrames = 35;

    public System.Collections.Generic.List<CharacterBase> debuffList = new System.Collections.Generic.List<CharacterBase>();

    public ArcherPrison()
    {
        collideWithScenario = false;
        collideWithPlayers = false;
    }

    public override void Start()
    {
        removeCheck = GetComponentInChildren<CircleCollider2D>();
        // With the default stage lengths this is 40 + 240 + 35 = 315 frames.
        totalSkillFrames = startFrames + loopFrames + endFrames;
        playerLayer = MapInfo.playerLayerMask;
        base.Start();
    }

    private void FixedUpdate()
    {
        // With the defaults, tick 40 enables remaining, ticks 41 through 279 run both checks, and
        // tick 280 starts removal. Later ticks do nothing here.
        currentSkillFrames++;

        if (currentSkillFrames == startFrames)
        {
            remaining.enabled = true;
        }
        else if (currentSkillFrames > startFrames && currentSkillFrames < startFrames + loopFrames)
        {
            removeMovementCheck();
            EscapedBuffCheck();
        }
        else if (currentSkillFrames == startFrames + loopFrames)
        {
            if (BoltNetwork.isServer)
            {
                Send_ProjectileCallToRemove(1);
            }
            else
            {
                // Clients set reason 1 themselves, so the DestroyProjectile override below takes
                // the end-animation path instead of calling the base destroy.
                removeReasonID = 1;
                DestroyProjectile();
            }
        }
    }

    public void removeMovementCheck()
    {
        // A cast with zero distance works as an overlap test of radius 1.2 around the child
        // circle's centre, filtered by the player layer mask.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(removeCheck.bounds.center, 1.2f, Vector2.up, 0, playerLayer);
        foreach (RaycastHit2D hitRay in hits)
        {
            CharacterBase victim = hitRay.collider.gameObject.GetComponent<CharacterBase>();

            //check if he has the X debuff
            
            if (BoltNetwork.isServer && victim.GetComponent<B_SkillSilence>() == null && !victim.state.Dead)
            {
                victim.AddBuff(victim, 6);
                debuffList.Add(victim);
            }
        }
    }

    public void EscapedBuffCheck()
    {
        // The loop runs backwards so RemoveAt does not shift entries that are still to be visited.
        // A living victim more than 1.5 units from the prison's transform is released and dropped
        // from the list. Dead victims stay listed.
        for (int i = debuffList.Count - 1; i >= 0; i--)
        {
            CharacterBase victim = debuffList[i];
            if(!victim.state.Dead && Vector2.Distance(victim.transform.position, transform.position) > 1.5f)
            {
                victim.GetComponent<B_SkillSilence>().DetachBuff();
                debuffList.RemoveAt(i);
            }
        }
    }

    public void PrisonEffectEnded()
    {
        // The server detaches the buff from living listed victims and skips dead ones. The list
        // itself is not cleared here.
        if (BoltNetwork.isServer)
        {
            foreach (CharacterBase victim in debuffList)
            {
                if (!victim.state.Dead)
                {
                    victim.GetComponent<B_SkillSilence>().DetachBuff();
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
        if(removeReasonID == 1)
        {
            // Resetting the reason to 0 means the next DestroyProjectile call falls through to
            // base.DestroyProjectile.
            removeReasonID = 0;
            PrisonEffectEnded();
            // GetComponentsInChildren includes this object, so remaining and every other box
            // collider are switched off while the Ended animation plays.
            BoxCollider2D[] colliders = GetComponentsInChildren<BoxCollider2D>();

            foreach(BoxCollider2D collider in colliders)
            {
                collider.enabled = false;
            }

            GetComponent<Animator>().SetTrigger("Ended");
           
        }
        else
        {
            base.DestroyProjectile();
        }
    }
}
