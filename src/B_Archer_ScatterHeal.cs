/*
 * Short buff of 0.1 seconds that heals its own target by 3 on the server. Every peer shows a
 * recover label and a heal particle, which is parented to the target and placed at its
 * "TrueCenter" child.
 */
using UnityEngine;

public class B_Archer_ScatterHeal : BuffBase
{
    private GameObject healParticleEffect;

    public B_Archer_ScatterHeal()
    {
        positiveEffect = false; canBeRemovedLocally = false; selfApliableLocal = false;
        duration = 0.1f;
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();
    }

    public override void EffectAttached()
    {
        base.EffectAttached();
        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.recoverStatus, Color.green);

        // The particle is created only when this instance has none yet.
        if (healParticleEffect == null)
        {
            healParticleEffect = Instantiate(Resources.Load("Effects/StatusEffects/HealUpEffect")) as GameObject;
            healParticleEffect.transform.SetParent(buffTarget.transform);
            healParticleEffect.transform.position = buffTarget.gameObject.transform.Find("TrueCenter").transform.position;
        }

        // Only the server applies the heal; other peers run just the label and particle.
        if (BoltNetwork.isServer)
        {
            buffTarget.Heal(buffTarget, 3);
        }
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
    }
}
