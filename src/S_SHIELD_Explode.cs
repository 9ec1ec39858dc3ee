/*
 * Detonates the hero's live shield projectile. The button press is passed on only while
 * shieldCharacter.shieldProjectile exists, and finishing the cast applies the cooldown. On the
 * server it then runs ShieldExplode, while a client destroys its projectile copy and sends a
 * remove call with reason 1. ShieldExplode checks lag-compensated hits at the projectile, damages
 * and buffs enemies, re-shields allies, and moves the hero to the projectile's position.
 */
using UnityEngine;
using System;

public class S_SHIELD_Explode : SkillSelfCast {
	[NonSerialized] public C_SHIELD shieldCharacter;
	bool overdriveExplosion = false;
    
    public GameObject[] teleportAnimations;

	public override void Configure (){
		base.Configure ();
		cooldownTime = 1;
		skillName = "Explode Shield";
		skillDescription = "CLICK: Detonate your shield projectile mid-flight, stunning nearby enemies for 1s and slowing them for 1.5s immediately after.";
		skillCastDurationFrames = 1;
		canWalkAndCast = true;
		// With the cooldown not applied at start, SkillFinishCast calls ApplyCooldown itself.
		applyCooldownAtStartCast = false;
	}
    
    public override void SkillAttached()
    {
        base.SkillAttached();
        // Cached once here; the other methods dereference shieldCharacter, so this must have run
        // first.
        shieldCharacter = characterBase as C_SHIELD;
    }
    
    public override void SkillFinishCast (CharacterCommands cmd){
		base.SkillFinishCast (cmd);
		ApplyCooldown ();

        if (shieldCharacter.shieldProjectile != null)
        {
            if (BoltNetwork.isServer)
			{
				ShieldExplode();
			} else
			{
				shieldCharacter.shieldProjectile.removeReasonID = 1;
				shieldCharacter.shieldProjectile.DestroyProjectile();
				shieldCharacter.shieldProjectile.Send_ProjectileCallToRemove(1);
			}
		}
	}
	public override void EveryoneSkillStart (){
		base.EveryoneSkillStart ();
		Instantiate(teleportAnimations[0], transform.Find("TrueCenter").transform.position, Quaternion.identity);
	}

	public override void EveryoneSkillStop (){
		base.EveryoneSkillStop ();
	}

    public void ShieldExplode ()
    {
        if (!shieldCharacter.overdriveActivated)
        {
            overdriveExplosion = false;
        } else
        {
            overdriveExplosion = true;
        }
        // Hits are taken around the projectile, rewound by latencyAtStartCast, and cover every
        // character except the caster.
        var hitsColliders = shieldCharacter.shieldProjectile.gameObject.AddComponent<LagCompensatedHitColliders> ();
		hitsColliders.SetCharacterListToCheck_EveryoneExceptAttacker(characterBase);
		ShieldExplodeHits (hitsColliders.CheckForLagCompensatedHits(latencyAtStartCast));
        // The hero is placed at the projectile's position before FitToClosestPosition runs on its
        // controller.
        shieldCharacter.transform.position = shieldCharacter.shieldProjectile.transform.position;
        characterBase.characterController.FitToClosestPosition();
        
        shieldCharacter.shieldProjectile.Send_ProjectileCallToRemove(1);
    }

    void ShieldExplodeHits(CharacterBase[] hits)
    {
        if (hits != null)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                if (!hits[i].isUntouchable)
                {
                    if (!hits[i].isAllyTo(shieldCharacter))
                    {
                        // A normal explosion deals 6 damage and gives 2 ultimate points; an
                        // overdrive one deals 10 and gives 4. Dead enemies take no damage but
                        // still get the buff and a confirm sound.
                        if (!hits[i].state.Dead && !overdriveExplosion)
                        {
                            hits[i].DealDamage (shieldCharacter, 6, true, true);
                            characterBase.AddUltimatePoints(2);
                        } else if (!hits[i].state.Dead && overdriveExplosion) 
                        {
                            hits[i].DealDamage (shieldCharacter, 10, true, true);
                            characterBase.AddUltimatePoints(4);
                        }
                        hits[i].AddBuff (characterBase, 5);
                        if (hits[i].state.HealthRemaining <= 0)
                        {
                            characterBase.HitConfirmSoundPlayback(10);
                        } else
                        {
                            characterBase.HitConfirmSoundPlayback(7);
                        }
                    } else if (hits[i] != shieldCharacter)
                    {
                        // Allies other than the caster get a fresh B_Shield_Shield: an existing
                        // one found by GetComponent is detached first, then a new one is added.
                        if (hits[i].GetComponent<B_Shield_Shield> () != null) {
                            hits [i].GetComponent<B_Shield_Shield> ().DetachBuff ();
                            
                        }
                        hits [i].AddBuff<B_Shield_Shield> (characterBase);
                    }
                }
            }
        }
    }

    public override void SkillButtonPressed ()
    {
        if (shieldCharacter.shieldProjectile != null)
        {
            base.SkillButtonPressed ();
        }
    }

	protected override void SkillHudSetted ()
	{
		base.SkillHudSetted ();
		skillHud.SkillToggleEffect ();
	}
}
