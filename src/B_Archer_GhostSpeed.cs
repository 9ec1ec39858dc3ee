/*
 * Speeds up the buff target for 1.5 seconds and marks it with a grey trail. ApplyEffect and
 * RemoveEffect add and take back the same 0.5 on movementVelScale, so a matched pair leaves the
 * scale where it started. The trail component is added to the target on attach and destroyed on
 * either detach path.
 */
using UnityEngine;

public class B_Archer_GhostSpeed : BuffBase
{
    [System.NonSerialized]
    private TrailEffect trailEffector;

    public B_Archer_GhostSpeed()
    {
        positiveEffect = false; canBeRemovedLocally = false; selfApliableLocal = false;
        duration = 1.5f;
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();
        buffTarget.movementVelScale += 0.5f;
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
        buffTarget.movementVelScale -= 0.5f;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();
        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.speedUpStatus, Color.green);

        // The null check keeps a single trail per buff instance if attach runs again.
        if (trailEffector == null)
        {
            trailEffector = buffTarget.gameObject.AddComponent<TrailEffect>();
            trailEffector.trailColor = Color.gray;
            trailEffector.fadeSpeed = 3.5f;
            trailEffector.interval = 0.03f;
        }
    }

    public override void EffectDetached()
    {
        base.EffectDetached();
        if (trailEffector != null)
            Destroy(trailEffector);
    }

    public override void EffectDetachedForced()
    {
        base.EffectDetachedForced();
        if (trailEffector != null)
            Destroy(trailEffector);
    }
}
