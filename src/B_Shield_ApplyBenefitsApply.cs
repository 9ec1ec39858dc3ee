/*
 * For 3 seconds raises the target's damageScaleModifier by 0.25, which RemoveEffect takes back by
 * the same amount. It also shows a damage-up label and places a damage-up prefab on the target,
 * destroyed on a normal or forced detach.
 */
using UnityEngine;

public class B_Shield_ApplyBenefitsApply : BuffBase
{
    private GameObject dmgEffect;

    public B_Shield_ApplyBenefitsApply()
    {
        positiveEffect = false; canBeRemovedLocally = false; selfApliableLocal = false;
        duration = 3f;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();
        dmgEffect = Instantiate(Resources.Load("Effects/StatusEffects/DmgBuffPrefab")) as GameObject;
        dmgEffect.transform.SetParent(buffTarget.transform);
        // The marker takes x and z from the "TrueCenter" child and y from the top of the character
        // collider, so it sits at the character's upper edge.
        dmgEffect.transform.position = new Vector3(buffTarget.transform.Find("TrueCenter").transform.position.x, buffTarget.characterCollider.bounds.max.y, buffTarget.transform.Find("TrueCenter").transform.position.z);
        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.dmgUpStatus, Color.green);
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();
        buffTarget.damageScaleModifier += 0.25f;
    }

    public override void EffectDetached()
    {
        base.EffectDetached();

        Destroy(dmgEffect);
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();
        buffTarget.damageScaleModifier -= 0.25f;
    }

    public override void ForcedDetach()
    {
        base.ForcedDetach();
        Destroy(dmgEffect);
    }
}
