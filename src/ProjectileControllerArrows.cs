/*
 * Gives arrow projectiles a shared impact effect and sound on destruction, plus hit-confirm sounds
 * for the owner. Destroyed spawns arrowHit and, when arrowHitSounds is not empty, plays a random
 * clip at a random pitch between 0.8 and 1.2 before calling the base. PlayerHit_Client plays
 * hitConfirmSounds[1] for enemies whose remaining health is at most this arrow's damage, and
 * hitConfirmSounds[0] otherwise.
 */
using Bolt;
using UnityEngine;

public class ProjectileControllerArrows : BasicDirectionalProjectile
{
    public GameObject arrowHit;
    public AudioClip[] arrowHitSounds;

    protected override void Destroyed()
    {
        GameObject efx = Instantiate(arrowHit, transform.position, transform.rotation);
        efx.transform.rotation = gameObject.transform.rotation;

        if (arrowHitSounds.Length > 0)
        {
            int indexSound = UnityEngine.Random.Range(0, arrowHitSounds.Length);
            SoundManager.PlayOneShotRandomPitchAudioSourceAndDestroySelf(transform.position, arrowHitSounds[indexSound], 0.6f, 0.8f, 1.2f, SoundManager.MixerGroups.Player);
        }

        base.Destroyed();
    }

    public override void PlayerHit_Client(CharacterBase[] hits)
    {

        if (projectileOwner.isMine && hitConfirmSounds != null)
        {
            foreach (CharacterBase character in hits)
            {
                if (!character.isAllyTo(projectileOwner))
                {
                    // Example: 30 health against 30 damage plays the second clip, and 31 plays the
                    // first. Allies in hits play nothing, and each enemy plays one clip.
                    if (character.state.HealthRemaining <= damage)
                    {
                        projectileOwner.effectsAudioSource.PlayOneShot(hitConfirmSounds[1]);
                    }
                    else
                    {
                        projectileOwner.effectsAudioSource.PlayOneShot(hitConfirmSounds[0]);
                    }
                }
            }

        }
        base.PlayerHit_Client(hits);
    }
}
