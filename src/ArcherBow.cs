/*
 * Positions, rotates and animates the archer's bow sprite from the aim angle in
 * characterBase.state.ExtraFloat, which ArcherBowSkillAttack writes while a shot is charged. Awake
 * hides the object, so Update runs only after BowAnimation shows it for a release, S1 or S2 state.
 * Each frame Update then picks an attachment point and a character BowState value from that angle.
 */
using System;
using UnityEngine;
using Bolt;

public class ArcherBow : MonoBehaviour
{

	public enum bowStateId { hide, release, S1, S2 };

	public Transform UpBowAttachment;
	public Transform UpMidBowAttachment;
	public Transform MiddleBowAttachment;
	public Transform DownMidBowAttachment;
	public Transform DownBowAttachment;
	public Transform bowCenter;
	public Animator bowSFXAnimator;

	public CharacterBase characterBase;

	public S_Archer_Ultimate ultimate;

	[NonSerialized]
	public Animator bowAnimator;
	[NonSerialized]
	public SpriteRenderer bowRenderer;

	private void Awake()
	{
		this.bowAnimator = this.gameObject.GetComponent<Animator>();
		this.bowRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		this.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (ultimate.card_UltimateSnipe)
		{
			bowAnimator.SetFloat("UltimateReleaseSpeed", 0.5f);
		}
		else
		{
			bowAnimator.SetFloat("UltimateReleaseSpeed", 1);
		}

		var mirroredState = false;
		var angle = characterBase.state.ExtraFloat;

		// Left-facing angles are folded into the right half: 150 becomes 30 and is flagged
		// mirrored, while 300 wraps to -60. Exactly 90 and 270 are neither folded nor wrapped.
		if (angle > 90 && angle < 270)
		{
			angle = 180 - angle;
			mirroredState = true;
		}
		else if (angle > 270)
		{
			angle = angle - 360;
		}

		if (angle > 35 && angle < 65)
		{
			transform.position = UpMidBowAttachment.position;
			characterBase.characterAnimator.SetFloat("BowState", 3);
		}
		else if (angle > 65 && angle < 90)
		{
			transform.position = UpBowAttachment.position;
			characterBase.characterAnimator.SetFloat("BowState", 3);
		}
		else if (angle > -35)
		{
			// Catches everything left above -35, including the band edges 35 and 65 and an
			// unfolded 90.
			transform.position = MiddleBowAttachment.position;
			characterBase.characterAnimator.SetFloat("BowState", 2);
		}
		else if (angle < -35 && angle > -65)
		{
			transform.position = DownMidBowAttachment.position;
			characterBase.characterAnimator.SetFloat("BowState", 1);
		}
		else
		{
			// Also takes exactly -35 and -65 as well as anything below -65.
			transform.position = DownBowAttachment.position;
			characterBase.characterAnimator.SetFloat("BowState", 1);
		}

		if (!mirroredState)
		{
			this.transform.eulerAngles = new Vector3(0, 0, angle);
		}
		else
		{
			this.transform.eulerAngles = new Vector3(0, 0, -angle);
		}
	}

	public void BowAnimation(int bowState)
	{
		// bowState is compared against bowStateId values cast to int; any other value changes
		// nothing.
		if (bowState == (int)bowStateId.hide)
		{
			this.gameObject.SetActive(false);
			characterBase.characterAnimator.SetFloat("BowState", 0);
		}
		else if(bowState == (int)bowStateId.release)
		{ 
			this.gameObject.SetActive(true);
			bowAnimator.SetTrigger("RAttack");
		}
		else if(bowState == (int)bowStateId.S1)
		{
			this.gameObject.SetActive(true);
			bowAnimator.SetTrigger("S1");
		}
		else if(bowState == (int)bowStateId.S2)
		{
			this.gameObject.SetActive(true);
			characterBase.PlaySoundEffect(1);
			bowSFXAnimator.SetTrigger("BowCharge");
			bowAnimator.SetTrigger("S2");
		}
	}
}
