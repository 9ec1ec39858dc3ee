/*
 * Stacks stun buffs on one target by counting them in buffStunCount. Only the first stun applies
 * the stun on the server. Each stun shows its own visual effect, while the stun state and loop
 * sound clear only when the count returns to zero.
 */
using UnityEngine;
using System;

public class BuffStunBase : BuffBase 
{
    [NonSerialized]
    public GameObject stunEffect;

    public override void EffectAttached()
    {
        base.EffectAttached();

        // The count is checked before it is incremented, so only the stun that starts from zero
        // calls ApplyStun.
        if (buffTarget.buffStunCount == 0 && BoltNetwork.isServer)
        {
            buffTarget.ApplyStun();
        }

        buffTarget.isStunned = true;
        buffTarget.buffStunCount++;

        stunEffect = Instantiate(Resources.Load("Effects/StatusEffects/StunAnimationPrefab")) as GameObject;

        stunEffect.transform.SetParent(buffTarget.transform);
        stunEffect.transform.localScale = Vector3.one;
        // Puts the effect at the target's x, on the top edge of its collider.
        stunEffect.transform.position = new Vector2(buffTarget.transform.position.x, buffTarget.characterCollider.bounds.max.y);

        // One loop source per target is made once and then replayed for later stuns.
        if (buffTarget.loopAudioSource == null)
        {
            buffTarget.loopAudioSource = SoundManager.CreateLoopableAudioSourceAtObject(buffTarget.gameObject, buffTarget.stunnedSound, 0.7f, SoundManager.MixerGroups.Player);
            SoundManager.ConfigureAudioSource(buffTarget.loopAudioSource, SoundManager.MixerGroups.Player);
        }
        else
        {
            buffTarget.loopAudioSource.Play();
        }

        buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.stunnedStatus, Color.red);
    }

    public override void EffectDetached()
    {      
        base.EffectDetached();

        buffTarget.buffStunCount--;

        // Stun sound and state clear only when the last stun ends.
        if (buffTarget.buffStunCount == 0)
        {
            // A dead target is left as it is, with no RemoveStun call.
            if (BoltNetwork.isServer && !buffTarget.state.Dead)
            {
                buffTarget.RemoveStun();
            }

            buffTarget.isStunned = false;
            buffTarget.loopAudioSource.Stop();
        }

        // Each stun destroys its own effect, also when another stun goes on.
        Destroy(stunEffect);
    }

    /// <summary>
    /// Hides the status object, destroys this stun's effect and stops the loop sound; buffStunCount
    /// and isStunned are left as they are.
    /// </summary>
    public override void EffectDetachedForced()
    {
        if (status != null)
        {
            status.SetActive(false);
        }

        Destroy(stunEffect);
        buffTarget.loopAudioSource.Stop();
    }
}
