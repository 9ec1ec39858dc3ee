/*
 * Buff of 0.2 seconds that heals its target by 6 on the server. Every peer shows a recover label
 * over the target and a heal particle. Unlike the label, the particle is parented to and placed at
 * the buff owner's "TrueCenter" child, not the target's.
 */
using UnityEngine;

public class B_Nightmare_BlockHeal : BuffBase
{
    private GameObject healParticleEffect;

    public B_Nightmare_BlockHeal()
    {
        positiveEffect = false; canBeRemovedLocally = false; selfApliableLocal = false;
        duration = 0.2f;
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();
    }

    public override void EffectAttached()
    {
        base.EffectAttached();
        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.recoverStatus, Color.green);

        if (healParticleEffect == null)
        {
            healParticleEffect = Instantiate(Resources.Load("Effects/StatusEffects/HealUpEffect")) as GameObject;
            healParticleEffect.transform.SetParent(buffOwner.transform);
            healParticleEffect.transform.position = buffOwner.gameObject.transform.Find("TrueCenter").transform.position;
        }

        // The heal of 6 is applied only where BoltNetwork.isServer holds.
        if (BoltNetwork.isServer)
        {
            buffTarget.Heal(buffTarget, 6);
        }
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
    }
}
