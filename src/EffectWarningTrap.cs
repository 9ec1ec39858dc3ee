/*
 * Blinks a warning sprite by fading its alpha to near zero and snapping it back to opaque white,
 * fadeCountMax times. It then deactivates the object instead of destroying it. OnDisable resets
 * the counter and colour, so a reused object blinks from the start again.
 */
using System;
using UnityEngine;

public class EffectWarningTrap : MonoBehaviour
{
	public SpriteRenderer spriteRend;

	[NonSerialized]
	public int currentFadeCount;

	public int fadeCountMax;

	public float fadeTime = 2f;

	private void OnDisable ()
	{
		this.currentFadeCount = 0;
		this.spriteRend.color = Color.white;
	}

	private void Update ()
	{
		if (this.spriteRend.color.a > 0.01f) {
			this.spriteRend.color -= new Color (0f, 0f, 0f, this.fadeTime * Time.deltaTime);
			return;
		}
		// Example: fadeCountMax 2 gives three fades in all, about 0.5 s each at fadeTime 2, before
		// the object is deactivated.
		if (this.spriteRend.color.a < 0.01f && this.currentFadeCount < this.fadeCountMax) {
			this.currentFadeCount++;
			this.spriteRend.color = Color.white;
			return;
		}
		gameObject.SetActive (false);
	}
}
