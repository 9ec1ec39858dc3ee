/*
 * A five-second debuff on the target. On the server, it deals 2 damage to the target about once
 * per second and gives the owner 1 ultimate point per tick. Every peer spawns mark sprites above
 * and below the target, mirrored to its facing. The target's own client also gets a
 * screen-distortion object. On the server and on the owner's client, attaching registers the buff
 * with the owner's S_Assassin_ShadowMark skill, and detaching unregisters it and destroys the
 * spawned objects.
 */
using UnityEngine;

public class B_Assassin_ShadowMark : BuffBase
{
    public GameObject shadowMarkTop;
    public GameObject shadowMarkBtm;
    public GameObject visualDistort;
    public GameObject blindEffect;

    public S_Assassin_ShadowMark shadowMarkSkill;

    /// <summary>
    /// Accumulates frame time, but only on the server.
    /// </summary>
    float damagerTimer;
    int damageTick = 2;
    float damageTickDelay = 1;

    public B_Assassin_ShadowMark()
    {
        positiveEffect = false;
        canBeRemovedLocally = false;
        selfApliableLocal = false;

        duration = 5f;
    }

    public override void V_Update()
    {
        base.V_Update();

        if(BoltNetwork.isServer)
        { 
            damagerTimer += Time.deltaTime;
            // The timer must exceed 1 s and is then reset to 0, discarding the overshoot. Ticks
            // therefore land slightly after each whole second rather than exactly on it.
            if(damagerTimer > damageTickDelay)
            {
                damagerTimer = 0;
                buffTarget.DealDamage(buffOwner, damageTick, false, false);
                buffOwner.AddUltimatePoints(1);
            }
        }

        // Facing is read from the target's scale. Only an x of exactly 1 counts as unflipped, and
        // any other value mirrors both marks.
        if(buffTarget.transform.localScale.x == 1)
        {
            shadowMarkTop.transform.localScale = Vector3.one;
            shadowMarkBtm.transform.localScale = Vector3.one;
        }
        else
        {
            shadowMarkTop.transform.localScale = new Vector3(-1f, 1, 1);
            shadowMarkBtm.transform.localScale = new Vector3(-1f, 1, 1);
        }
    }

    public override void EffectAttached()
    {
        // Only the server and the owner's client look up the skill. On other peers shadowMarkSkill
        // stays null, which is why EffectDetached null-checks it.
        if(BoltNetwork.isServer || buffOwner.isMine)
        {
            shadowMarkSkill = buffOwner.FindSkill<S_Assassin_ShadowMark>();
            shadowMarkSkill.ShadownMarkAttached(this);

            if(shadowMarkSkill.card_ShadowMarkCharges)
            {
                // The card raises the duration from 5 s to 6 s.
                duration += 1;
            }
        }

        if(buffTarget.isMine)
        {
            // The owner is cast to C_Assassin to reach its prefabs. The distortion is centred on
            // the target's BoxCollider2D bounds.
            visualDistort = GameObject.Instantiate((buffOwner as C_Assassin).VisualDistortionPrefab);
            visualDistort.transform.SetParent(buffTarget.transform);
            visualDistort.transform.position = buffTarget.GetComponent<BoxCollider2D>().bounds.center;
        }
        
        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.blindedStatus, Color.red);

        shadowMarkTop = GameObject.Instantiate((buffOwner as C_Assassin).ShadowMarkTopPrefab);
        shadowMarkBtm = GameObject.Instantiate((buffOwner as C_Assassin).ShadowMarkBtmPrefab);
        // Marks are placed 0.25 above and 0.05 below the target's pivot before parenting.
        // SetParent keeps world position, so they keep those offsets and follow the target.
        shadowMarkTop.transform.position = new Vector2(buffTarget.transform.position.x, buffTarget.transform.position.y + 0.25f);
        shadowMarkTop.transform.SetParent(buffTarget.transform);
        shadowMarkBtm.transform.position = new Vector2(buffTarget.transform.position.x, buffTarget.transform.position.y - 0.05f);
        shadowMarkBtm.transform.SetParent(buffTarget.transform);
    }

    public override void EffectDetached()
    {
        if (shadowMarkSkill != null)
        {
            shadowMarkSkill.ShadownMarkDetached(this);
        }

        // Both marks exist on every peer, so they are destroyed unconditionally.
        Destroy(shadowMarkTop);
        Destroy(shadowMarkBtm);

        if (buffTarget.isMine)
        {
            // visualDistort is only created on the target's own client, so it is only destroyed
            // there.
            Destroy(visualDistort);
        }
    }

    public override void EffectDetachedForced()
    {
        base.EffectDetachedForced();
    }
}
