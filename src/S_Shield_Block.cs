/*
 * Block skill for the shield character. The 55-frame cast holds the caster still, clears running
 * and falling and stops animations, with the cooldown applied at cast start. Every client spawns a
 * block effect at the character's TrueCenter child and sends it an End trigger when the skill
 * stops. When the server registers a blocked hit, it refreshes immolate energy, or with
 * card_BlockEffectOne gives a new shield buff instead. It then sends every client the attack
 * direction so they play a sound and a left or right hit animation.
 */
using UnityEngine;
using System;

/// <summary>
/// Gives himself the block
/// </summary>
public class S_Shield_Block : SkillBlock
{
    public GameObject blockEffectPrefab;

    [NonSerialized]
    public GameObject blockEffectObject;

    [NonSerialized]
    public Animator blockAnimator;

    public AudioClip blockedAudioEffect;

    public S_Shield_ToggleImmolate immolateScript;

    [NonSerialized]
    public bool card_BlockEffectOne;

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 55;
        cooldownTime = 4f;

        applyCooldownAtStartCast = true;

        skillCastType = SkillCastType.click;

        skillName = Localization.shield.s3Name;
        skillDescription = Localization.shield.s3Description;
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        characterBase.characterController.DeltaMovement(Vector2.zero);
    }

    #region input/flow

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        characterBase.state.Falling = false;
        characterBase.state.Running = false;
        characterBase.state.StopAnimations();
    }

    public override void Blocked_Server(CharacterBase Attacker)
    {
        base.Blocked_Server(Attacker);

        // Without the card, the reset runs only when immolate energy is below full; with the card,
        // the shield branch runs instead and immolate energy is left as it is.
        if (immolateScript.energy != 1 && card_BlockEffectOne == false)
        {
            immolateScript.RessetSkill();
        }
        else if (card_BlockEffectOne)
        {
            if (characterBase.GetComponent<B_Shield_Shield>() != null)
            {
                characterBase.GetComponent<B_Shield_Shield>().DetachBuff();
            }
            // Any existing shield component is detached first, so the block always leaves one
            // freshly added shield buff.
            characterBase.AddBuff<B_Shield_Shield>(characterBase);
        }

        characterBase.state.StopAnimations();

        // Everyone, the server included, is told the hit direction so they play the matching
        // side animation.
        var skillEffectEvent = CreateSkillEffectPosition.Create(characterBase.entity, Bolt.EntityTargets.Everyone);
        skillEffectEvent.skillID = skillID;
        skillEffectEvent.targetPosition = AttackDirection(characterBase, Attacker);
        skillEffectEvent.Send();
    }

    public override void Blocked_Controller()
    {
        base.Blocked_Controller();
        // The controlling client mirrors the server's immolate reset but not the shield re-add,
        // which only the server performs.
        if (immolateScript.energy != 1 && !card_BlockEffectOne)
        {
            immolateScript.RessetSkill();
        }
    }

    #endregion

    #region skillEffects
    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();
        blockEffectObject = Instantiate(blockEffectPrefab);
        blockAnimator = blockEffectObject.GetComponent<Animator>();
        // Positioned at the TrueCenter child before parenting, so it starts there and then follows
        // the character.
        blockEffectObject.transform.position = characterBase.gameObject.transform.Find("TrueCenter").transform.position;
        blockEffectObject.transform.SetParent(characterBase.transform);
    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        // Only an existing effect gets the End trigger; this skill never destroys the effect
        // object.
        if (blockEffectObject != null)
        {
            blockAnimator.SetTrigger("End");
        }
    }

    public override void Received_SkillEffectTargetPosition(Vector2 targetPos)
    {
        base.Received_SkillEffectTargetPosition(targetPos);

        characterBase.PlaySoundEffect(blockedAudioEffect);

        // The sign of x picks the side: a positive value plays HitRight, and zero or negative
        // plays HitLeft.
        if (targetPos.x > 0)
        {
            blockAnimator.SetTrigger("HitRight");
        }
        else
        {
            blockAnimator.SetTrigger("HitLeft");
        }
    }

    #endregion
}
