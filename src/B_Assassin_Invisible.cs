/*
 * Makes its target untargetable and faded for six seconds. The target's own HUD shows the time
 * left as a shrinking cast bar. Attaching stores the buff on the target as a C_Assassin. Applying
 * hides the target from enemies of the local player, and removing restores its colour and
 * targetability. When the time runs out on the controlling client, the buff presses the assassin's
 * leave-invisibility skill.
 */
using UnityEngine;

public class B_Assassin_Invisible : BuffBase
{
    S_Assassin_Invisible parentScript;

    C_Assassin assassinCharacter;

    public B_Assassin_Invisible()
    {
        duration = 6f;
        selfApliableLocal = false;
        positiveEffect = true;
        canBeRemovedLocally = false;
    }

    public override void V_Update()
    {
        base.V_Update();

        if (buffTarget.isMine)
        {
            // The bar runs from full to empty over the duration. For example, 3 s elapsed of 6
            // gives 1 - 3/6 = 0.5.
            buffTarget.characterWorldHUD.SetCastBarAmount(1 - elapsedTime / duration);
        }
    }

    public override void EffectAttached()
    {
        base.EffectAttached();

        assassinCharacter = buffTarget as C_Assassin;
        assassinCharacter.invisibleBuff = this;

        if(BoltNetwork.isServer && !buffTarget.isMine)
        {
            // A server that does not own the target sets the duration to 0. On the owning client,
            // DurationEnd's leave-invisibility press only runs when the buff target is local.
            duration = 0;
        }

        if(buffTarget.isMine)
        {
            buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.hiddenStatus, Color.green);
        }
    }

    public override void ApplyEffect()
    {
        base.ApplyEffect();

        buffTarget.isUntargetable = true;

        if(buffTarget.playerManager.isAllyTo(PlayerManager.my))
        {
            // Allies of the local player keep the sprite's own RGB at half alpha, so they can
            // still see the assassin.
            buffTarget.spriteRenderer.color = new Color(buffTarget.spriteRenderer.color.r, buffTarget.spriteRenderer.color.g, buffTarget.spriteRenderer.color.b, 0.5f);
        }
        else
        {
            // Everyone else also loses the name plate and sees a near-black sprite at 5% alpha.
            buffTarget.localHidePlayerNameHUD = true;
            buffTarget.spriteRenderer.color = new Color(0.2f, 0.2f, 0.2f, 0.05f);
        }
    }

    public override void RemoveEffect()
    {
        base.RemoveEffect();

        buffTarget.spriteRenderer.color = Color.white;

        // The name stays hidden while the local player's own character carries a
        // B_Assassin_ShadowMark. This guard is repeated in EffectDetached.
        if(PlayerManager.my.playerCharacter.GetComponentInChildren<B_Assassin_ShadowMark>() == null)
        {
            buffTarget.localHidePlayerNameHUD = false;
        }

        buffTarget.isUntargetable = false;
       
    }

    public override void EffectDetached()
    {
        base.EffectDetached();

        if (PlayerManager.my.playerCharacter.GetComponentInChildren<B_Assassin_ShadowMark>() == null)
        {
            buffTarget.localHidePlayerNameHUD = false;
        }

        // This checks the owner rather than the target, unlike V_Update, before clearing the cast
        // bar on the target's HUD.
        if (buffOwner.isMine)
        {
            buffTarget.characterWorldHUD.SetCastBarAmount(0);
        }
    }

    protected override void DurationEnd()
    {
        // Only the client that controls the target presses leave-invisibility and flags the
        // assassin for forced skill initialization. This override does not call the base
        // DurationEnd.
        if (buffTarget.isMine && buffTarget.entity.hasControl)
        {
            assassinCharacter.leaveInvis.SkillButtonPressed();
            assassinCharacter._forceSkillInitialization = true;
        }

    }

    public override void EffectDetachedForced()
    {
        base.EffectDetachedForced();
    }


}
