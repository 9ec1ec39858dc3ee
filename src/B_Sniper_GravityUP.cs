/*
 * Four-second negative buff that adds 0.4 to the target's gravity scale modifier when applied and
 * subtracts the same 0.4 when removed. Both steps run on the server or the target's own client,
 * and both refresh the controller gravity. Only the target's own client shows the gravity-up
 * status text.
 */
using UnityEngine;

/// <summary>
/// Intensifies the current gravity of characters
/// </summary>
public class B_Sniper_GravityUP : BuffBase
{
    public B_Sniper_GravityUP()
    {
        positiveEffect = false;
        canBeRemovedLocally = false;
        selfApliableLocal = false;
        duration = 4;
    }

    public override void EffectAttached()
    {
        base.EffectAttached();
        if (buffTarget.isMine)
        {
            buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.grvUpStatus, Color.red);

        }
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();

        if (BoltNetwork.isServer || buffTarget.isMine)
        {
            buffTarget.gravityScaleModifier += 0.4f;
            buffTarget.SetControllerGravityScale();
        }

    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();

        if (BoltNetwork.isServer || buffTarget.isMine)
        {
            buffTarget.gravityScaleModifier -= 0.4f;
            buffTarget.SetControllerGravityScale();
        }
    }
}
