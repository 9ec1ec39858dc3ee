/*
 * Extends CharacterBase with the bow's visuals and skill routing. State callbacks drive the bow
 * animation from ExtraState, hide the bow for the teleport's cast length, and play the spawn
 * effect and the teleport sound. ProxyUpdate takes position from state and mirrors the sprite by
 * facing, or by the angle in ExtraFloat while ExtraState is non-zero. Projectile events with ids
 * beyond the skill array reach the scatter skill for id 10. OnValidate caches the scatter and
 * teleport skills that these methods read.
 */
using Bolt;
using UnityEngine;

public class C_Archer : CharacterBase {

    [Header("Custom")]
    public GameObject archerTeleDownEffect;

    [Header("Reference")]
    public ArcherBow archerBow;

    [HideInInspector]
    public S_Archer_Special_ScatterArrow scatterArrowSkill;
    [HideInInspector]
    public S_Archer_Teleport teleportSkill;

    public override void V_AfterAttached()
    {
        base.V_AfterAttached();
        state.OnSpawnAnim += SpawnAnimation;
        state.AddCallback("ExtraState", BowStateChanged);

        //handling the hidding of the bow after skill cast, so that when teleport ends the bow does not snap inside the player
        state.OnS1 += UsedTeleport;
    }

    public void BowStateChanged()
    {
        int bowState = state.ExtraState;
        archerBow.BowAnimation(bowState);
    }

    public void UsedTeleport()
    {
        archerBow.bowRenderer.enabled = false;
        // Converts cast frames to seconds for the wait, e.g. 30 frames at 1/60 s re-enables the
        // renderer after 0.5 s.
        StartCoroutine(AuxiliarMethods.WaitAndAction(teleportSkill.skillCastDurationFrames * BoltNetwork.frameDeltaTime, () => {
            archerBow.bowRenderer.enabled = true; })); 
    }

    public override void SetStateCallbacks()
    {
        base.SetStateCallbacks();
        state.OnS1 += Teleport;
    }

    public void SpawnAnimation()
    {
        // Spawns the effect at the character's position a quarter second after the spawn animation
        // state fires.
        StartCoroutine(AuxiliarMethods.WaitAndAction(0.25f, () => 
        {
            Instantiate(archerTeleDownEffect, transform.position, Quaternion.identity);
        }));
    }

    public override void ProxyUpdate()
    {
     
        if (state.ExtraState == 0)
        {
            if (state.facingRight)
            {
                this.transform.localScale = Vector3.one;
            }
            else
            {
                this.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
        else
        {
            // ExtraFloat is read as degrees. Values from 90 to 270 inclusive mirror the sprite, so
            // 180 flips it while 45 or 300 does not.
            if (state.ExtraFloat < 90 || state.ExtraFloat > 270)
            {
                this.transform.localScale = Vector3.one;
            }
            else
            {
                this.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }

        // Position is copied straight from state on each call, with no smoothing.
        transform.position = state.Position;
    }

    public override void SetAirState(float velY)
    {
        return;
    }

    protected override void ReceivedProjectileTargetPosition(Vector2 origin, Vector2 target, int idSkill, int projectileUniqueID)
    {
        // Ids below the skill count are ordinary skills handled by the base. Beyond that, only id
        // 10 has an effect.
        if(idSkill < characterSkills.Length)
        {
            base.ReceivedProjectileTargetPosition(origin, target, idSkill, projectileUniqueID);
        }

        else if(idSkill == 10)
        {
            scatterArrowSkill.ScatteredArrows(projectileUniqueID, origin, target);
        }
        else if(idSkill == 11)
        {

        }
    }

    public override void ControlLost_Unspawned()
    {
        base.ControlLost_Unspawned();
        // Puts the bow back to state 0, the value that ProxyUpdate treats as not aiming.
        archerBow.BowAnimation(0);
    }

    public void Teleport()
    {
        PlaySoundEffect(0);
    }

    public void DrawBow()
    {
        PlaySoundEffect(1);
    }

    protected override void OnValidate()
    {
        base.OnValidate();

        // OnValidate runs in the editor, so these serialized references are filled in when the
        // component is validated rather than looked up at runtime.
        scatterArrowSkill = this.FindSkill<S_Archer_Special_ScatterArrow>();
        teleportSkill = this.FindSkill<S_Archer_Teleport>();
    }
}
