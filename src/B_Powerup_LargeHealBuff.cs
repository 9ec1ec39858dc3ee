/*
 * Buff of 0.2 seconds that heals its target by 40 on the server. Every peer shows a recover label
 * over the target and a heal particle. The particle field is public, and the particle is parented
 * to and placed at the buff owner's "TrueCenter" child.
 */
using UnityEngine;

public class B_Powerup_LargeHealBuff : BuffBase
{
    public GameObject healParticleEffect;

    public B_Powerup_LargeHealBuff()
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

        // The heal of 40 is applied only on the server; other peers only show the visuals.
        if (BoltNetwork.isServer)
        {
            buffTarget.Heal(buffTarget, 40);
        }
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
    }
}
