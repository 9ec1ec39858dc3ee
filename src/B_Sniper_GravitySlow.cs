/*
 * Short negative buff that slows a target and weakens its jump. On attach it spawns a slow effect
 * above the target and shows slowed text. If the sniper owner's gravity-explode skill has
 * card_MineAddSilence set and no silence buff is present, it also adds one. ApplyEffect runs on
 * the server or the target's own client: it lowers the gravity scale modifier and the movement
 * scale by up to 0.6 each, never below zero, and forces jump velocity to 2. RemoveEffect adds back
 * exactly what was taken and restores the saved jump velocity, and any detach sends the effect's
 * animator an Exit trigger.
 */
using UnityEngine;
using System;

public class B_Sniper_GravitySlow : BuffBase
{
    private float originalJump;

    public GameObject slowEffect;

    [NonSerialized]
    public float gravChangedAmt = 0.6f;
    [NonSerialized]
    public float slowAmt = 0.6f;

    /// <summary>
    /// These record how much of slowAmt and gravChangedAmt was really subtracted, which is less
    /// than the full amount when the target's value was already lower.
    /// </summary>
    private float actualAmtSlowed;
    private float actualGravChanged;

    [NonSerialized]
    private B_SkillSilence silenceSideBuff;

    public B_Sniper_GravitySlow()
    {
        positiveEffect = false;
        canBeRemovedLocally = false;
        selfApliableLocal = false;
        duration = 0.1f;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();

        slowEffect = Instantiate(Resources.Load("Effects/StatusEffects/SlowEffect")) as GameObject;

        slowEffect.transform.SetParent(buffTarget.transform);
        slowEffect.transform.localScale = Vector3.one;

        // Placed at the target's x and 0.35 above the centre of its collider bounds, not at the
        // transform's own origin.
        slowEffect.transform.position = new Vector2(buffTarget.transform.position.x, buffTarget.characterCollider.bounds.center.y + 0.35f);

        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.slowedStatus, Color.red);

        if (((buffOwner as C_Sniper).GetComponent<S_Sniper_GravityExplode>().card_MineAddSilence == true) && (buffTarget.GetComponent<B_SkillSilence>() == null))
        {
            buffTarget.AddBuff<B_SkillSilence>(buffOwner);
        }
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();

        if (BoltNetwork.isServer || buffTarget.isMine)
        {
            // Clamped subtraction: a modifier of 1 becomes 0.4 and records 0.6, while a modifier
            // of 0.3 becomes 0 and records 0.3.
            if (buffTarget.gravityScaleModifier >= gravChangedAmt)
            {
                buffTarget.gravityScaleModifier -= gravChangedAmt;
                actualGravChanged = gravChangedAmt;
            }
            else
            {
                actualGravChanged = buffTarget.gravityScaleModifier;
                buffTarget.gravityScaleModifier = 0;
            }

            buffTarget.SetControllerGravityScale();
            


            // Saved before it is overwritten with 2, so RemoveEffect can put it back.
            originalJump = buffTarget.jumpVel;

            if (buffTarget.movementVelScale >= slowAmt)
            {
                buffTarget.movementVelScale -= slowAmt;
                actualAmtSlowed = slowAmt;
            }
            else
            {
                actualAmtSlowed = buffTarget.movementVelScale;
                buffTarget.movementVelScale = 0;
            }
            buffTarget.jumpVel = 2;
        }
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();

        if (BoltNetwork.isServer || buffTarget.isMine)
        {
            // Gives back what ApplyEffect took: the full amounts, or less (0 on a value already at 0).
            buffTarget.gravityScaleModifier += actualGravChanged;

            buffTarget.SetControllerGravityScale();

            buffTarget.jumpVel = originalJump;

            buffTarget.movementVelScale += actualAmtSlowed;
        }

    }

    public override void EffectDetached()
    {
        base.EffectDetached();

        // The Exit trigger is sent only when the effect has an Animator; this buff does not
        // destroy the effect object itself.
        if (slowEffect.GetComponent<Animator>() != null)
        {
            slowEffect.GetComponent<Animator>().SetTrigger("Exit");
        }
    }

    public override void EffectDetachedForced()
    {
        base.EffectDetachedForced();

        if (slowEffect.GetComponent<Animator>() != null)
        {
            slowEffect.GetComponent<Animator>().SetTrigger("Exit");
        }
    }
}
