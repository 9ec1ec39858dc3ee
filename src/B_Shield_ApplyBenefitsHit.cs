/*
 * Two-second buff that heals the target by 16 on the server and raises movementVelScale by 0.4
 * while active. On every peer it also shows a recover label, a heal particle and a grey trail on
 * the target. ApplyEffect and RemoveEffect pair the same 0.4, and the null checks on attach keep
 * one particle and one trail per instance.
 */
using UnityEngine;

public class B_Shield_ApplyBenefitsHit : BuffBase
{
    private GameObject healParticleEffect;
    [System.NonSerialized]
    private TrailEffect trailEffector;

    public B_Shield_ApplyBenefitsHit()
    {
        positiveEffect = false; canBeRemovedLocally = false; selfApliableLocal = false;
        duration = 2f;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();
        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.recoverStatus, Color.green);

        if (healParticleEffect == null)
        {
            healParticleEffect = Instantiate(Resources.Load("Effects/StatusEffects/HealUpEffect")) as GameObject;
            healParticleEffect.transform.SetParent(buffTarget.transform);
            healParticleEffect.transform.position = buffTarget.gameObject.transform.Find("TrueCenter").transform.position;
        }

        if (trailEffector == null)
        {
            trailEffector = buffTarget.gameObject.AddComponent<TrailEffect>();
            trailEffector.trailColor = Color.gray;
            trailEffector.fadeSpeed = 3.5f;
            trailEffector.interval = 0.03f;
        }

        // The heal runs only on the server; the speed, particle and trail are handled on every
        // peer.
        if (BoltNetwork.isServer)
        {
            buffTarget.Heal(buffTarget, 16);
        }
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();
        buffTarget.movementVelScale += 0.4f;
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
        buffTarget.movementVelScale -= 0.4f;
    }

    /// <summary>
    /// A normal detach destroys both the heal particle and the trail; the forced path below removes
    /// only the trail.
    /// </summary>
    public override void EffectDetached()
    {
        if (healParticleEffect != null)
        {
            Destroy(healParticleEffect);
        }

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
