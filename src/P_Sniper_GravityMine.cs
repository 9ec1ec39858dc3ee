/*
 * Controls a gravity mine that fades over fadeTime seconds and then arms. Once armed, the server
 * checks on each ProjectileBehaviour call for a living character inside the mine's own collider
 * and detonates on the first one, buffing characters within explosionRadius with an ally or an
 * enemy buff depending on their side relative to the owner. The mine adds itself to its skill's
 * minesList when set up and leaves it when destroyed; if never triggered it expires after
 * durationTime seconds.
 */
using UnityEngine;
using Bolt;

public class P_Sniper_GravityMine : ProjectileController 
{
	private float fadeTime = 2f;
    private float durationTime = 30f;
    private float transparencyAllies = 0.4f;
    private float explosionRadius = 1.8f;
    private float elapsedTime;
    private bool ally;

    [System.NonSerialized]
    public S_Sniper_GravityMine gravityMineSkill;
    private SpriteRenderer spriteRend;
    public GameObject explodeEffect;

    private bool activated;

	public P_Sniper_GravityMine()
    {
        collideWithScenario = false;
        collideWithPlayers = false;
    }
    public override void Awake()
    {
        base.Awake();
        spriteRend = gameObject.GetComponent<SpriteRenderer>();
    }
    public override void Start()
    {
        base.Start();
    }

    public override void SetProjectile(float latency, CharacterBase projOwner, int uniqueID)
    {
        base.SetProjectile(latency, projOwner, uniqueID);
        // ally is decided relative to the local player and only changes how visible the mine is.
        ally = projOwner.playerManager.isAllyToMe();
        // gravityMineSkill must be assigned before this call, since it is used here without a
        // check.
        gravityMineSkill.minesList.Add(this);
        gravityMineSkill.MineCreated();
    }

    public override void ProjectileBehaviour()
    {
        base.ProjectileBehaviour();
        elapsedTime += BoltNetwork.frameDeltaTime;
        
        if (elapsedTime < fadeTime)
        {
            if (ally)
            {
                // Allies fade from alpha 1 to 0.4: at 1 second, 1 - 0.6 / 2 × 1 = 0.7. Others fade
                // toward 0 and then get 0.1 when the mine arms.
                spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, (1 - ((1 - transparencyAllies) / fadeTime * elapsedTime)));
            }
            else
            {
                spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, (1 - elapsedTime / fadeTime));
            }
        }
        else if(!activated)
        {
            if (ally)
            { 
                spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, transparencyAllies);
            }
            else
            {
                spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, 0.1f);
            }
            // Arming happens once; the alpha is fixed and the trigger check below starts in the
            // same frame.
            activated = true;
        }

        if (activated && BoltNetwork.isServer)
        {
            // The trigger uses the collider's own radius, and any living character on the player
            // layer, ally or enemy, sets it off.
            Collider2D[] hits = Physics2D.OverlapCircleAll((Vector2)circleCollider.bounds.center, circleCollider.bounds.extents.x, MapInfo.playerLayerMask);

            for (int n = 0; n < hits.Length; n++)
            {
                CharacterBase character = hits[n].gameObject.GetComponent<CharacterBase>();
                if(!character.state.Dead)
                {
                    Detonate();
                    break;
                }
            }
        }

        if (elapsedTime > durationTime)
        {
          DestroyProjectile();
        }     
    }

    private void Detonate()
    {
        // The effect uses the larger explosionRadius of 1.8, and dead characters are left out.
        Collider2D[] hits = Physics2D.OverlapCircleAll((Vector2)circleCollider.bounds.center, explosionRadius, MapInfo.playerLayerMask);

        for (int n = 0; n < hits.Length; n++)
        {
            CharacterBase character = hits[n].gameObject.GetComponent<CharacterBase>();
            if (!character.state.Dead)
            {
                if (character.isAllyTo(projectileOwner))
                {
                    character.AddBuff(projectileOwner, BuffController.buffType.roundGravityMineAlly);
                }
                else
                {
                    character.AddBuff(projectileOwner, BuffController.buffType.roundGravityMineEnemy);
                }
            }
        }

        // Reason 1 marks a detonation, which Destroyed uses to play the sound and spawn the
        // explosion effect.
        Send_ProjectileCallToRemove(1);
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        // The mine leaves the skill's list on every destroy, whichever path ended it.
        if(gravityMineSkill != null)
        {
            gravityMineSkill.minesList.Remove(this);
            gravityMineSkill.MineRemoved();
        }

        if (removeReasonID == 1  && this != null)//Detonate
        {
            SoundManager.PlayOneShotAudioAtPosition(transform.position, hitConfirmSounds[0], 0.6f, SoundManager.MixerGroups.Player);
            Instantiate(explodeEffect, transform.position, Quaternion.identity);
        }
    }
}
