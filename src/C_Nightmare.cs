/*
 * Nightmare character that ties networked state triggers to its dash trail, dash animations and
 * sounds, and maps vertical velocity to an AirState animator value. With the reckless-dash card
 * and canSelfDamage set, the first horizontal or vertical collision deals 5 damage to itself and
 * latches hitSelf. The ExtraFloat state property rotates the dash effect about Z.
 */
using Bolt;
using UnityEngine;

public class C_Nightmare : CharacterBase
{
	public S_Nightmare_BasicAttack basicAttack;
	public Animator dashAnimator;

    /// <summary>
    /// Latches after the first collision self-damage, so later collisions skip it until the flag is
    /// cleared.
    /// </summary>
    public bool hitSelf;

	public override void SetStateCallbacks()
	{
		base.SetStateCallbacks();

		state.OnA2 += OnBasicAttackDash;
		state.OnA3 += OnBasicAttackDashEnd;
		state.OnA1 += OnShadowFormEnd;
		state.OnS1 += OnShadowForm;
		state.OnS0 += OnUltimate;

	}

	/// <summary>
	/// Example with jumpVel 10: velY 7→-2, 3→-1, 0→0, -3→1, -6→2, -9→3.
	/// </summary>
	public override void SetAirState(float velY)
	{
		if (velY > 0.6f * jumpVel)
		{
			characterAnimator.SetFloat("AirState", -2f);
		}
		else if (velY > 0.1f * jumpVel)
		{
			characterAnimator.SetFloat("AirState", -1f);
		}
		else if (velY > -0.2f * jumpVel)
		{
			characterAnimator.SetFloat("AirState", 0f);
		}
		else if (velY > -0.5f * jumpVel)
		{
			characterAnimator.SetFloat("AirState", 1f);
		}
		else if (velY > -0.8f * jumpVel)
		{
			characterAnimator.SetFloat("AirState", 2f);
		}
		else
		{
			characterAnimator.SetFloat("AirState", 3f);
		}

	}

	public override void V_AfterAttached()
	{
		base.V_AfterAttached();

		// Each change to ExtraFloat re-rotates the dash effect object.
		state.AddCallback("ExtraFloat", OnDashEffectRotationChange);
	}

    protected override void HorizontalCollisionEnter(Coll2D coll)
    {
        if (basicAttack.card_RecklessDashStun && basicAttack.canSelfDamage && !hitSelf)
        {
            DealDamage(this, 5, false, false);
            hitSelf = true;
        }
        base.HorizontalCollisionEnter(coll);
    }

    protected override void VerticalCollisionEnter(Coll2D coll)
    {
        if (basicAttack.card_RecklessDashStun && basicAttack.canSelfDamage && !hitSelf)
        {
            DealDamage(this, 5, false, false);
            hitSelf = true;
        }
        base.VerticalCollisionEnter(coll);
    }

    void OnDashEffectRotationChange()
	{
		basicAttack.nightmareDashObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, state.ExtraFloat));
	}

	void OnBasicAttackDash()
	{
		// The trail component is created on the first dash and only re-enabled on later dashes.
		if (basicAttack.trailEffectorDash == null)
		{
			basicAttack.trailEffectorDash = basicAttack.nightmareDashObject.AddComponent<TrailEffect>();
			basicAttack.trailEffectorDash.trailColor = new Color32(93, 0, 255, 128);
			basicAttack.trailEffectorDash.fadeSpeed = 1.6f;
			basicAttack.trailEffectorDash.interval = .02f;
		}
		else if (!basicAttack.trailEffectorDash.enabled)
		{
			basicAttack.trailEffectorDash.enabled = true;
		}

		dashAnimator.SetTrigger("Cast");

		int sound = Random.Range(2, 4); //either sound 2 or 3
		PlaySoundEffect(sound);
	}

	void OnBasicAttackDashEnd()
	{
		dashAnimator.SetTrigger("EndEarly");
		// Ending the dash clears the basic attack's dash state as well as playing the end
		// animation.
		basicAttack.SetDashState(false);

		PlaySoundEffect(4);
	}

	void OnShadowForm()
	{
		PlaySoundEffect(5);
	}

	void OnShadowFormEnd()
	{
		PlaySoundEffect(7);
	}

	void OnUltimate()
	{
		PlaySoundEffect(8);
	}
}
