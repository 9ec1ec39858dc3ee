/*
 * Shield projectile that ignores scenario and player collisions and registers itself on its
 * C_SHIELD owner at Start. While it exists, the owner's HUD slot shows the explode-shield skill in
 * place of the ally-shield skill, and it swaps back once the projectile is destroyed. Reaching
 * maximum distance puts the ally-shield skill on cooldown. A removal with reason 1 does the same
 * and also plays an explosion sound, sets exploding so movement stops, sets onlyDestroyScript and
 * triggers the explode animation.
 */
using UnityEngine;
using System;

/// <summary>
/// shield directional shoot
/// </summary>
public class P_Shield_Shieldprojectile : BasicDirectionalProjectile
{
    /// <summary>
    /// Spawned at the projectile's position and rotation on every DestroyProjectile.
    /// </summary>
    public GameObject dissapearEffect;
    public AudioClip[] sounds;

    [NonSerialized]
    public bool exploding;

    public AudioClip explodeSound;

    private S_SHIELD_GiveAllyShield shieldAllyScript;
    private C_SHIELD shieldCharacter;

    public P_Shield_Shieldprojectile() : base()
    {
        collideWithScenario = false;
        collideWithPlayers = false;
    }

    public override void Start()
    {
        shieldCharacter = projectileOwner as C_SHIELD;
        shieldAllyScript = shieldCharacter.GetComponent<S_SHIELD_GiveAllyShield>();
        base.Start();

        (projectileOwner as C_SHIELD).shieldProjectile = this;

        if (projectileOwner.isMine)
        {
            // Only the owning client's HUD is swapped.
            shieldCharacter.giveAllyShieldSkill.skillHud.Replace(shieldCharacter.skillExplodeShield);
        }
    }

    public override void ProjectileBehaviour()
    {
        // Once Destroyed sets exploding, the base movement is skipped, so the explosion plays
        // where the hit happened.
        if (exploding == false)
        {
            base.ProjectileBehaviour();
        }
    }

    protected override void MaxDistanceTraveled()
    {
        shieldAllyScript.ApplyCooldown();
        base.MaxDistanceTraveled();
        
    }


    public override void DestroyProjectile()
    {
        GameObject effect = Instantiate(dissapearEffect, this.transform.position, this.transform.rotation);
        effect.transform.rotation = gameObject.transform.rotation;

        if (sounds.Length > 0)
        {
            // The int overload of Random.Range excludes the upper bound, so the index always
            // points at an existing clip.
            int index = UnityEngine.Random.Range(0, sounds.Length);
            SoundManager.PlayOneShotRandomPitchAudioSourceAndDestroySelf(transform.position, sounds[index], 0.6f, 0.8f, 1.2f, SoundManager.MixerGroups.Player);
        }

        

        base.DestroyProjectile();
    }

    protected override void Destroyed()
    {
        base.Destroyed();

        if (projectileOwner.isMine)
        {
            // Mirrors the swap done in Start, returning the slot to the ally-shield skill.
            shieldCharacter.skillExplodeShield.skillHud.Replace(shieldCharacter.giveAllyShieldSkill);
        }

        if (removeReasonID == 1) //hitsomething
        {
            SoundManager.PlayOneShotAudioAtPosition(transform.position, explodeSound, 0.7f, SoundManager.MixerGroups.Player);
            
            removeReasonID = 0; //sets to normal to dont anticipate the explosion

            exploding = true;
            onlyDestroyScript = true;
            
            gameObject.GetComponent<Animator>().SetTrigger("explode");

            // The cooldown starts here, on the hit, because the throwing skill does not apply it
            // at cast start.
            shieldAllyScript.ApplyCooldown();
        }
    }
}
