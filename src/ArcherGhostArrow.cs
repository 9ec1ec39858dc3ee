/*
 * Defines an arrow that passes through scenery and is not destroyed on hitting a character, with
 * its behaviour switched by the card_GhostSpeed flag of the owner's S_Archer_Special_GhostArrow.
 * SetProjectileModifiers caches that skill, and SetLagCompensatedCollider and CharacterHitServer
 * read it afterwards. With the flag set, the arrow is 20% slower, can hit allies, and gives them
 * B_Archer_GhostSpeed. Enemies receive B_GhostArrowSlow either way.
 */
using UnityEngine;

public class ArcherGhostArrow : ProjectileControllerArrows
{
    private S_Archer_Special_GhostArrow ghostSkill;

    public ArcherGhostArrow()
    {
        collideWithScenario = false;
        affectedByVelScale = true;
        collideWithPlayers = true;
        destroyProjectileOnCharacterHit = false;
    }

    public override void SetProjectileModifiers()
    {
        base.SetProjectileModifiers();
        // SetLagCompensatedCollider and CharacterHitServer dereference ghostSkill, so this lookup
        // has to have run first. Example speed cut: speed 15 loses RoundToInt(3.0) = 3 and becomes
        // 12.
        ghostSkill = projectileOwner.FindSkill<S_Archer_Special_GhostArrow>();

        //CARD SPEED RAPIDITY
        if (ghostSkill.card_GhostSpeed)
        {
            //20% less speed
            projectileSpeed -= Mathf.RoundToInt(projectileSpeed * 0.2f);
        }
    }

    protected override void SetLagCompensatedCollider()
    {
        // Adding allies to the checked list is what lets the ally branch in CharacterHitServer be
        // reached by this arrow.
        if (ghostSkill.card_GhostSpeed)
        {
            lagCompensatedHit.SetCharacterListToCheck_EveryoneExceptAttacker(projectileOwner);
        }
        else
        {
            lagCompensatedHit.SetCharacterListToCheck_Enemies(projectileOwner);
        }
    }

    protected override void CharacterHitServer(CharacterBase hit)
    {
        base.CharacterHitServer(hit);

        // The base hit handling runs first for every target. The buff added afterwards depends on
        // which side the target is on.
        if (!hit.isAllyTo(projectileOwner))
        {
            hit.AddBuff<B_GhostArrowSlow>(projectileOwner);
        }
        else
        {
            if (ghostSkill.card_GhostSpeed)
            {
                hit.AddBuff<B_Archer_GhostSpeed>(projectileOwner);
            }

        }
    }



}
