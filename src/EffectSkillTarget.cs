/*
 * A marker that follows the centre of the current target's collider every frame. It removes itself
 * as soon as its user starts casting a skill. ChangeTarget(null) makes it fade out and destroy
 * itself. A non-null target restores full opacity and cancels the fade. Awake points the static
 * singleton at the most recently awoken instance.
 */
using System;
using UnityEngine;

public class EffectSkillTarget : MonoBehaviour
{
	public static EffectSkillTarget singleton;
	
	public SpriteRenderer spriteRend;
	public CharacterBase user;
	[NonSerialized]
	public CharacterBase target;
	public float fadeTime = 1.5f;
	private bool invalidTarget;
	
	private void Awake () 
	{
		singleton = this;
	}

	private void Update ()
	{
		if (user.skillBeingCast != null) {
			Destroy (gameObject);
		}
		// target must be assigned before the first Update, because it is read here
		// unconditionally.
		transform.position = this.target.characterCollider.bounds.center;
		if (this.invalidTarget) {
			if (this.spriteRend.color.a > 0.01f) {
				// Alpha drops by fadeTime per second; at 1.5 a fully opaque marker falls below
				// 0.01 in roughly 0.66 s.
				this.spriteRend.color -= new Color (0f, 0f, 0f, this.fadeTime * Time.deltaTime);
				return;
			}
			Destroy (gameObject);
		}
	}
	
	public void ChangeTarget (CharacterBase targ) 
	{
		if (targ == null) {
			this.invalidTarget = true;
			return;
		}
		this.target = targ;
		this.invalidTarget = false;
		this.spriteRend.color = new Color (this.spriteRend.color.r, this.spriteRend.color.g, this.spriteRend.color.b, 1f);
	}
}
