/*
 * Buff of 0.2 seconds that grants its target 50 ultimate points on the server. Every peer shows an
 * ultimate-ready label over the target and an ultimate particle at the buff owner's "TrueCenter"
 * child.
 */
using UnityEngine;

public class B_Powerup_UltimateUp : BuffBase
{
    public GameObject ultimateParticleEffect;

    public B_Powerup_UltimateUp()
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
        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.ultimateReadyStatus, Color.green);

        // There is no existing-effect check here, so a new particle is instantiated each time
        // EffectAttached runs.
        ultimateParticleEffect = Instantiate(Resources.Load("Effects/StatusEffects/UltimateUpEffect")) as GameObject;
        ultimateParticleEffect.transform.SetParent(buffOwner.transform);
        ultimateParticleEffect.transform.position = buffOwner.gameObject.transform.Find("TrueCenter").transform.position;

        // Only the server adds the points.
        if (BoltNetwork.isServer)
        {
            buffTarget.AddUltimatePoints(50);
        }
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
    }

    public override void EffectDetachedForced()
    {
        base.EffectDetachedForced();
    }
}
