/*
 * The sniper's block: a 55-frame click skill whose five-second cooldown starts at cast start. It
 * holds the sniper in place with animations stopped, and every peer parents a block effect to the
 * character. A landed block resets S_Sniper_GravityExplode's cooldown on both the server and the
 * controller. The server also sends a CreateSkillEffectPosition event to every peer with the
 * attack direction. Each peer then plays the blocked sound and a left or right hit animation.
 * Stopping the skill triggers the effect's End animation.
 */
using UnityEngine;
using Bolt;

public class S_Sniper_Block : SkillBlock
{
    public GameObject blockEffectPrefab;
    public S_Sniper_GravityExplode explodeScript;

    public AudioClip blockedAudioEffect;

    [System.NonSerialized]
    public GameObject blockEffectObject;
    [System.NonSerialized]
    public Animator blockAnimator;

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 55;

        cooldownTime = 5;

        applyCooldownAtStartCast = true;

        skillCastType = SkillCastType.click;

        skillName = Localization.sniper.s3Name;
        skillDescription = Localization.sniper.s3Description;
    }

    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        base.ProcessSkillFrame(cmd);

        // Zero movement is applied on every cast frame, so the sniper cannot walk while blocking.
        characterBase.characterController.DeltaMovement(Vector2.zero);
    }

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

        // Only this server-side path sends the hit-side effect to every peer. The controller
        // resets the cooldown in Blocked_Controller.
        if(explodeScript.isInCooldown)
            explodeScript.RessetSkill();

        // Animations are stopped again on the hit, as at cast start.
        characterBase.state.StopAnimations();

        CreateSkillEffectPosition createSkillEffectPosition;
        createSkillEffectPosition = CreateSkillEffectPosition.Create(characterBase.entity, EntityTargets.Everyone);

        createSkillEffectPosition.skillID = skillID;
        // The attack direction computed from the two characters travels as the event's
        // targetPosition. Received_SkillEffectTargetPosition then reads its x sign.
        createSkillEffectPosition.targetPosition = AttackDirection(characterBase, Attacker);

        createSkillEffectPosition.Send();
    }

    public override void Blocked_Controller()
    {
        base.Blocked_Controller();

        if(explodeScript.isInCooldown)
                explodeScript.RessetSkill();
    }

    public override void EveryoneSkillStart()
    {
        base.EveryoneSkillStart();

        // A new effect object is created on each cast, at the character's TrueCenter child, and
        // parented so it follows the character.
        blockEffectObject = GameObject.Instantiate(blockEffectPrefab);
        blockAnimator = blockEffectObject.GetComponent<Animator>();
        blockEffectObject.transform.position = characterBase.gameObject.transform.Find("TrueCenter").transform.position;
        blockEffectObject.transform.SetParent(characterBase.transform);
    }

    public override void EveryoneSkillStop()
    {
        base.EveryoneSkillStop();
        
        // The End trigger is only sent if an effect object was created by EveryoneSkillStart.
        if(blockEffectObject != null)
            blockAnimator.SetTrigger("End");
    }

    public override void Received_SkillEffectTargetPosition(Vector2 targetPos)
    {
        base.Received_SkillEffectTargetPosition(targetPos);

        characterBase.PlaySoundEffect(blockedAudioEffect);

        // A positive x plays HitRight, while zero or negative x plays HitLeft.
        if(targetPos.x > 0)
        {
            blockAnimator.SetTrigger("HitRight");
        }
        else
        {
            blockAnimator.SetTrigger("HitLeft");
        }
    }
}
