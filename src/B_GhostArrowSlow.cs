/*
 * Slows its target for three seconds by lowering its movementVelScale, and shows a slow visual on
 * it. EffectAttached spawns the SlowEffect resource, parents it to the target at the target's x
 * and 0.35 above the collider's center, and shows the slowed status text. ApplyEffect takes up to
 * slowAmt from the scale and records how much it actually took in actualAmtSlowed, and
 * RemoveEffect adds exactly that amount back. The normal and the forced detach both fire the
 * visual's Exit trigger when it has an Animator.
 */
using UnityEngine;

public class B_GhostArrowSlow : BuffBase
{
    [System.NonSerialized]
    public float slowAmt = .5f;
    private float actualAmtSlowed;
    public GameObject slowEffect;

    public B_GhostArrowSlow()
    {
        this.positiveEffect = false;
        this.canBeRemovedLocally = false;
        this.selfApliableLocal = false;
        duration = 3f;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();

        slowEffect = Instantiate(Resources.Load("Effects/StatusEffects/SlowEffect")) as GameObject;
        slowEffect.transform.SetParent(this.buffTarget.transform);
        slowEffect.transform.localScale = Vector3.one;
        slowEffect.transform.position = new Vector2(this.buffTarget.transform.position.x,
       this.buffTarget.characterCollider.bounds.center.y + 0.35f);
        this.buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.slowedStatus, Color.red);
    }

    public override void EffectDetached()
    {
        base.EffectDetached(); 
        if (slowEffect.GetComponent<Animator>() != null)
            slowEffect.GetComponent<Animator>().SetTrigger("Exit");
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();
        // The scale is clamped at zero: a target at 0.3 drops to 0 and 0.3 is recorded, so removal
        // later restores 0.3, not 0.5.
        if (this.buffTarget.movementVelScale >= this.slowAmt)
        {
            this.buffTarget.movementVelScale -= this.slowAmt;
            this.actualAmtSlowed = this.slowAmt;
        }
        else
        {
            this.actualAmtSlowed = this.buffTarget.movementVelScale;
            this.buffTarget.movementVelScale = 0.0f;
        }
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
        // Gives back what ApplyEffect took: the full slow, or less (0 on a target already at 0).
        this.buffTarget.movementVelScale += this.actualAmtSlowed;
    }

    public override void EffectDetachedForced()
    {
        base.EffectDetachedForced(); 
        if (slowEffect.GetComponent<Animator>() != null)
            slowEffect.GetComponent<Animator>().SetTrigger("Exit");
    }
}
