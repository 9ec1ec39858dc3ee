/*
 * Swordsman block skill that keeps the character still for 55 frames, with cooldown applied at
 * cast start. When the server registers a blocked attack it applies a buff to the attacker or,
 * with the card flag, to the blocker, then sends everyone an effect event carrying the attack
 * direction. Each peer spawns a block effect at TrueCenter on start, plays a hit animation on the
 * side that direction gives, and triggers End on stop.
 */
using UnityEngine;
using Bolt;

public class S_Swordsman_Block : SkillBlock
{
    [System.NonSerialized]
    public bool card_BlockDmgBuff;
    public GameObject blockEffectPrefab;
    public AudioClip blockedAudioEffect;
    [System.NonSerialized]
    public GameObject blockEffectObject;
    [System.NonSerialized]
    public Animator blockAnimator;

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 55;
        cooldownTime = 5f;
        applyCooldownAtStartCast = true;
        skillCastType = SkillBase.SkillCastType.click;
        skillName = Localization.swordsman.s3Name;
        skillDescription = Localization.swordsman.s3Description;
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);
        // Zero movement on every frame keeps the blocker in place for the whole cast.
        characterBase.characterController.DeltaMovement(Vector2.zero);
    }
    #region Callbacks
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
        // With the card set, buff 24 goes on the blocker whether or not the attacker is
        // untouchable; without it, buff 7 goes on an attacker that isn't untouchable, and nothing
        // is applied otherwise.
        if (!Attacker.isUntouchable && !card_BlockDmgBuff)
        {
            Attacker.AddBuff(characterBase, 7);
        }
        else if (card_BlockDmgBuff)
        {
            characterBase.AddBuff(characterBase, 24);
        }
        characterBase.state.StopAnimations();
        CreateSkillEffectPosition seff = CreateSkillEffectPosition.Create(characterBase.entity, EntityTargets.Everyone);
        seff.skillID = skillID;
        seff.targetPosition = AttackDirection(characterBase, Attacker);
        seff.Send();
    }

    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();
        blockEffectObject = GameObject.Instantiate(blockEffectPrefab);
        blockAnimator = blockEffectObject.GetComponent<Animator>();
        // Needs a child named TrueCenter on the character; without it Find returns null and this
        // line throws.
        blockEffectObject.transform.position = characterBase.gameObject.transform.Find("TrueCenter").transform.position;
        blockEffectObject.transform.SetParent(characterBase.transform);
    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        if (blockEffectObject != null)
        {
            blockAnimator.SetTrigger("End");
        }
    }

    public override void Received_SkillEffectTargetPosition(Vector2 targetPos)
    {
        base.Received_SkillEffectTargetPosition(targetPos);
        characterBase.PlaySoundEffect(blockedAudioEffect);
        // A direction with x exactly 0 plays the left hit animation.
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
