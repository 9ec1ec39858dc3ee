/*
 * Marks a character's ultimate as triggered. On attach it shows the ultimate-ready text on the
 * target, spawns the owner's ultimate prefab at the centre of the owner's collider, and plays a
 * global trigger sound. On normal detach it destroys the spawned object.
 */
using UnityEngine;

/// <summary>
/// effect on the ultimate
/// </summary>
public class B_UltimateEffect : BuffBase
{
    private GameObject ultimateEffectInstance;

    public B_UltimateEffect()
    {
        positiveEffect = false;
        canBeRemovedLocally = false;
        selfApliableLocal = false;
        duration = 0;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();

        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.ultimateReadyStatus, Color.red);

        ultimateEffectInstance = Instantiate(buffOwner.ultimatePrefab);
        // Parented to the owner so the effect moves with them until EffectDetached destroys it.
        ultimateEffectInstance.transform.SetParent(buffOwner.transform);
        ultimateEffectInstance.transform.position = buffOwner.characterCollider.bounds.center;

        // The clip is loaded from Resources on every attach.
        SoundManager.PlayOneShotGlobalAndDestroySelf(buffOwner.transform.position, Resources.Load<AudioClip>("SoundEffects/Universal/UI Sounds/UI_Ult_Trigger"), 0.8f, SoundManager.MixerGroups.Player);
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
    }

    public override void DetachBuff()
    {
        base.DetachBuff();
    }

    public override void EffectDetached()
    {
        base.EffectDetached();
        Destroy(ultimateEffectInstance);
    }
}
