/*
 * Configures a 55-frame click block that holds the character in place and shows a block effect
 * that reacts to the side of the hit. When a hit is blocked and card_OffensiveBlock is not set, a
 * cooling-down teleport is reset. Blocked_Server broadcasts the attack direction through
 * CreateSkillEffectPosition, and every peer then plays the sound and a side animation in
 * Received_SkillEffectTargetPosition. EveryoneSkillStart creates the effect object and animator
 * that the stop and hit handlers use, so it has to run first.
 */
using Bolt;
using UnityEngine;

public class S_Archer_Block : SkillBlock
{
    [System.NonSerialized]
    public bool card_OffensiveBlock;

    public GameObject blockEffectPrefab;
    public S_Archer_Teleport teleportSkill;

    public AudioClip blockedAudioEffect;
    [System.NonSerialized]
    public GameObject blockEffectObject;
    [System.NonSerialized]
    public Animator blockAnimator;

   public override void Configure()
    {
        base.Configure();
        // Set after base.Configure, so these values override anything it assigns.
        skillCastDurationFrames = 55;
        cooldownTime = 5f;
        applyCooldownAtStartCast = true;
        skillCastType = SkillCastType.click;
        skillName = Localization.archer.s3Name;
        skillDescription = Localization.archer.s3Description;

    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);

        // A zero move on each frame keeps the character still for the whole cast.
        characterBase.characterController.DeltaMovement(new Vector2(0, 0));
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        // Clears the running and falling flags and stops animations as the cast starts.
        characterBase.state.Falling = false;
        characterBase.state.Running = false;
        characterBase.state.StopAnimations();
    }

    public override void Blocked_Server(CharacterBase Attacker)
    {
        base.Blocked_Server(Attacker);

        if (teleportSkill.isInCooldown && !card_OffensiveBlock)
        {
            teleportSkill.RessetSkill();
        }

        if (card_OffensiveBlock)
        {
            Debug.LogError("TO DO");
        }

        characterBase.state.StopAnimations();

        // Everyone, the server included, is told the hit direction so they play the matching
        // side animation.
        CreateSkillEffectPosition skillEffectInput = CreateSkillEffectPosition.Create(characterBase.entity, EntityTargets.Everyone);
        skillEffectInput.skillID = skillID;
        skillEffectInput.targetPosition = AttackDirection(characterBase, Attacker);
        skillEffectInput.Send();

    }

    public override void Blocked_Controller()
    {
        base.Blocked_Controller();
        // Repeats the server's teleport reset on the controlling peer.
        if (teleportSkill.isInCooldown && !card_OffensiveBlock)
        {
            teleportSkill.RessetSkill();
        }

    }

    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();

        blockEffectObject = Instantiate(blockEffectPrefab);
        blockAnimator = blockEffectObject.GetComponent<Animator>();
        // Placed at the TrueCenter child and parented to the character, so it follows the
        // character while the block lasts. The character needs a child with that name.
        blockEffectObject.transform.position = characterBase.gameObject.transform.Find("TrueCenter").transform.position;
        blockEffectObject.transform.SetParent(characterBase.transform);

    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        // The animator exists only once EveryoneSkillStart has created the effect object.
        if(blockEffectObject != null)
        {
            blockAnimator.SetTrigger("End");
        }
    }

    public override void Received_SkillEffectTargetPosition(Vector2 targetPos)
    {
        base.Received_SkillEffectTargetPosition(targetPos);

        characterBase.PlaySoundEffect(blockedAudioEffect); //play the archer skill 3 sound

        // The sign of x picks the side: a positive value plays HitRight, while zero or negative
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
}
