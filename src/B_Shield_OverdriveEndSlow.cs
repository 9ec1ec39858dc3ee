/*
 * Slows the target for 2 seconds by lowering movementVelScale, and remembers how much it took so
 * RemoveEffect can give exactly that back. Attaching also shows a slow effect just above the
 * target's collider centre and a slowed status text. Detaching triggers that effect's Exit
 * animation.
 */
using UnityEngine;
using Bolt;
using UdpKit;
using System;

public class B_Shield_OverdriveEndSlow : BuffBase {
	public GameObject slowEffect;
    float actualAmtSlowed = 0;
	[NonSerialized] public float slowAmt = 0.5f;
	
	public B_Shield_OverdriveEndSlow (){
		positiveEffect = false;
		canBeRemovedLocally = false;
		selfApliableLocal = false;
		duration = 2f;
	}
	
	public override void EffectAttached () {
		base.EffectAttached ();
			slowEffect = Instantiate (Resources.Load ("Effects/StatusEffects/SlowEffect")) as GameObject;
			slowEffect.transform.SetParent (buffTarget.transform);
			slowEffect.transform.localScale = Vector3.one;
			slowEffect.transform.position = new Vector2 (buffTarget.transform.position.x, buffTarget.characterCollider.bounds.center.y + 0.35f);
			
			buffTarget.characterWorldHUD.ShowStatusEffectText (Localization.game.slowedStatus, Color.red);
			
			if (buffTarget.isMine && buffTarget.entity.hasControl)
			{
				// Only the controlling owner writes ExtraState 0, which on a C_SHIELD ends
				// overdrive through its ExtraState callback.
				buffTarget.state.ExtraState = 0;
			}
	}

    public override void ApplyEffect()
    {
            // Clamps at zero. With scale 1 and slowAmt 0.5, the scale drops to 0.5 and 0.5 is
            // recorded. With scale 0.3, it drops to 0 and 0.3 is recorded.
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
    }

    public override void RemoveEffect()
    {
        // Gives back what ApplyEffect took: the full slowAmt, or less (0 on a scale already at 0).
        buffTarget.movementVelScale += actualAmtSlowed;
    }

	public override void EffectDetached () {
		base.EffectDetached ();
		if (slowEffect.GetComponent<Animator>() != null)
		{
			slowEffect.GetComponent<Animator>().SetTrigger("Exit");
		}
	}
	
	public override void EffectDetachedForced () {
		base.EffectDetachedForced ();
		if (slowEffect.GetComponent<Animator>() != null)
		{
			slowEffect.GetComponent<Animator>().SetTrigger("Exit");
		}
	}
}
