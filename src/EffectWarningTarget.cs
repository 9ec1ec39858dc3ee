/*
 * Keeps a warning sprite on a target's collider centre while its alpha falls by fadeTime per
 * second from spawn, then destroys the object. Example: at 1.5 the fade lasts about 0.66 s. The
 * target must be set before the first Update.
 */
using System;
using UnityEngine;

public class EffectWarningTarget : MonoBehaviour
{
	public SpriteRenderer spriteRend;

	[System.NonSerialized]
	public CharacterBase target;

	public float fadeTime = 1.5f;

	private void Update ()
	{
		transform.position = this.target.characterCollider.bounds.center;
		if (this.spriteRend.color.a > 0.01f) {
			this.spriteRend.color -= new Color (0f, 0f, 0f, this.fadeTime * Time.deltaTime);
			return;
		}
		Destroy (gameObject);
	}
}
