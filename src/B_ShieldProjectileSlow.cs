/*
 * Slows its target for one second by lowering its movementVelScale, and shows a slow visual on it.
 * EffectAttached spawns the SlowEffect resource, parents it to the target 0.35 above the
 * collider's center, and shows the slowed status text. ApplyEffect takes up to slowAmt from the
 * scale and records the amount taken in actualAmtSlowed, and RemoveEffect adds that recorded
 * amount back. The normal and the forced detach both fire the visual's Exit trigger if it has an
 * Animator.
 */
using UnityEngine;

public class B_ShieldProjectileSlow : BuffBase
{
    [System.NonSerialized]
    public float slowAmt = 0.6f;
    private float actualAmtSlowed;
    private GameObject slowEffect;

    public B_ShieldProjectileSlow()
    {
        this.positiveEffect = false;
        this.canBeRemovedLocally = false;
        this.selfApliableLocal = false;
        duration = 1.0f;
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
        // With slowAmt 0.6, a target at 1.0 ends at 0.4 and 0.6 is recorded. A target at 0.4 ends
        // at 0, and only 0.4 is recorded.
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
