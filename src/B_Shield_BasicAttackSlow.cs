/*
 * Slows its target for 1.5 seconds by lowering its movementVelScale, and shows a slow visual on
 * it. EffectAttached spawns the SlowEffect resource above the collider's center and shows the
 * slowed status text. ApplyEffect subtracts up to slowAmt and stores the amount really taken in
 * actualAmtSlowed, and RemoveEffect returns that stored amount. Both detach paths fire the
 * visual's Exit trigger when an Animator is present.
 */
using UnityEngine;

public class B_Shield_BasicAttackSlow : BuffBase
{
    [System.NonSerialized]
    public float slowAmt = 0.3f;
    private float actualAmtSlowed;
    private GameObject slowEffect;

    public B_Shield_BasicAttackSlow()
    {
        this.positiveEffect = false;
        this.canBeRemovedLocally = false;
        this.selfApliableLocal = false;
        duration = 1.5f;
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
        // Each instance records its own share: two of these on a target at 1.0 take 0.3 each and
        // leave 0.4, and removing them in either order brings it back to 1.0.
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
