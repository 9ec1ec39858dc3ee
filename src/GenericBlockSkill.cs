/*
 * A guard skill. For 55 frames it holds the character in place and stops its animations. The 4 s
 * cooldown starts when the cast begins. When the server blocks an attack, it broadcasts the attack
 * direction through a CreateSkillEffectPosition event. Every peer then plays the block sound and a
 * left or right hit animation on a shield effect, which is instantiated at the character's
 * TrueCenter child and parented to it when the cast starts.
 */
using UnityEngine;

public class GenericBlockSkill : SkillBlock
{
	//What prefab to instantiate when we block
	public GameObject blockEffectPrefab;
	public AudioClip blockedAudioEffect;
	[System.NonSerialized]
	public GameObject blockEffectObject;
	[System.NonSerialized]
	public Animator blockAnimator;
	
	public override void Configure ()
	{
		base.Configure ();
		this.skillCastDurationFrames = 55;
		this.cooldownTime = 4f;
		this.applyCooldownAtStartCast = true;
		
		this.skillCastType = SkillBase.SkillCastType.click;
		this.skillName = "Guard";
		this.skillDescription = "Negate the first instance of damage received. Click again to cancel earlier.";
	}
	
	protected override void ProcessSkillFrame (CharacterCommands cmd)
	{
		base.ProcessSkillFrame (cmd);
		// A zero move every frame keeps the character from walking while guarding.
		this.characterBase.characterController.DeltaMovement(Vector2.zero);
	}
	
	public override void SkillStartCast (CharacterCommands cmd)
	{
		base.SkillStartCast (cmd);
		this.characterBase.state.Falling = false;
		this.characterBase.state.Running = false;
		//Stop Melee animations.
		this.characterBase.state.StopAnimations();
	}
	
	public override void Blocked_Server (CharacterBase Attacker)
	{
		base.Blocked_Server (Attacker);
		this.characterBase.state.StopAnimations();
		CreateSkillEffectPosition ev = CreateSkillEffectPosition.Create (this.characterBase.entity, Bolt.EntityTargets.Everyone);
		ev.skillID = this.skillID;
		// Only the sign of the X component is used on receipt, to choose which side the hit
		// animation plays on.
		ev.targetPosition = this.AttackDirection (this.characterBase, Attacker);
		ev.Send ();
	}
	
	public override void EveryoneSkillStart ()
	{
		base.EveryoneSkillStart ();
		blockEffectObject = Instantiate (blockEffectPrefab);
		blockAnimator = blockEffectObject.GetComponent<Animator> ();
		// The TrueCenter child is looked up by name; parenting after placement makes the effect
		// follow the character.
		blockEffectObject.transform.position = (characterBase.gameObject.transform.Find ("TrueCenter") as Transform).transform.position;
		blockEffectObject.transform.SetParent (characterBase.transform);
	}
	
	public override void EveryoneSkillStop ()
	{
		base.EveryoneSkillStop ();
		//We have to check if the state was actually called for everyone. Cause if our conditions were not met, everyone but us will still be casting.
		if(blockEffectObject != null)
		{
			blockAnimator.SetTrigger ("End");
		}
	}

	public override void Received_SkillEffectTargetPosition (Vector2 targetPos)
	{
		base.Received_SkillEffectTargetPosition (targetPos);
		characterBase.PlaySoundEffect (blockedAudioEffect);
		// An X of exactly zero plays the left-hit animation. blockAnimator comes from
		// EveryoneSkillStart, so that must have run on this peer first.
		if (targetPos.x > 0) {
			blockAnimator.SetTrigger ("HitRight");	
		} else {
			blockAnimator.SetTrigger ("HitLeft");	
		}
	}
}
