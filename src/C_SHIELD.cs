/*
 * Character class for the shield hero, which drives its overdrive mode through the networked
 * ExtraState value. ExtraState 1 raises movementVel from the speed saved at attach, sets the
 * OverDrive animator float and adds a trail; any other value restores the speed and removes the
 * trail. On the owner, SimulateOwner advances overdriverTimer; past overDriveDuration it adds an
 * end-stun or end-slow buff and writes ExtraState 0. V_Update fills the cast bar from the
 * remaining time, and state events A0 to A3, S1 and S2 are bound to sound and effect handlers.
 */
using UnityEngine;
using Bolt;
using UdpKit;
using System;

public class C_SHIELD : CharacterBase {
	[NonSerialized] public bool card_OverdriveBoost;
	[NonSerialized] public bool overdriveActivated = false;
	public S_SHIELD_GiveAllyShield giveAllyShieldSkill;
	public S_SHIELD_OverDrive overDriveSkill;
	[NonSerialized] public float overDriveSpeed;
	[NonSerialized] public float overDriveDuration = 8;
	[NonSerialized] public float speedDefault;
	[NonSerialized] public float overdriverTimer = 0;
	public S_SHIELD_Explode skillExplodeShield;
	[NonSerialized] public B_Shield_Shield shieldBuff;
	[NonSerialized] public P_Shield_Shieldprojectile shieldProjectile;
	[NonSerialized] TrailEffect trailEffector;
	
	[Header("Custom")]
	public GameObject buffShieldEffectPrefab;
	public GameObject buffImmolatePrefab;
	public GameObject projectileShootEffectPrefab;
	public GameObject buffSlowEffectPrefab;
	[Space(10)]
	public Color trailColor;

	public override void SimulateOwner ()
	{
		base.SimulateOwner ();
		
		if (overdriveActivated)
		{
			overdriverTimer += BoltNetwork.frameDeltaTime;
			if (overdriverTimer > overDriveDuration)
			{
				if (card_OverdriveBoost)
				{
					AddBuff<B_OverdriveEndStun> (this);
				} else
				{
					AddBuff<B_Shield_OverdriveEndSlow> (this);
				}
			
				state.ExtraState = 0;
				overdriverTimer = 0;
			}
		}
	}

	public override void V_AfterAttached ()
	{
		base.V_AfterAttached ();
		// Captures the base speed once at attach. Both overdrive multipliers and the exit path use
		// this value, so on exit movementVel is set back to it whatever it was before.
		speedDefault = movementVel;
		state.AddCallback ("ExtraState", OverdriveStateChanged);
	}

	public override void ControlLost ()
	{
		base.ControlLost ();
	}

	public override void SetStateCallbacks ()
	{
		base.SetStateCallbacks();
		
		state.OnA0 += BasicAttackLand;
		state.OnA1 += BasicAttackLandOD;
		state.OnA2 += BasicAttackAir;
		state.OnA3 += BasicAttackAirOD;
		state.OnS1 += StartOverdrive;
		state.OnS2 += ProjectileShoot;
	}
	
	void OverdriveStateChanged ()
	{
		if (state.ExtraState == 1)
		{
			overdriveActivated = true;
			if (card_OverdriveBoost)
			{
				// With a base speed of 10, the card gives 18 and the default gives 14.
				overDriveSpeed = speedDefault * 1.8f;
			} else
			{
				overDriveSpeed = speedDefault * 1.4f;
			}
            movementVel = overDriveSpeed;
			characterAnimator.SetFloat("OverDrive", 1);

			// The null check keeps repeated ExtraState 1 callbacks from stacking trail components.
			if (trailEffector == null)
			{
				trailEffector = gameObject.AddComponent<TrailEffect>();
				trailEffector.trailColor = trailColor;
				trailEffector.fadeSpeed = 3;
				trailEffector.interval = 0.02f;
			}

		} else
		{
			//reset Overdrive Duration
			if (isMine)
			{
				characterWorldHUD.SetCastBarAmount(0f);
				overdriverTimer = 0;
			}
			overdriveActivated = false;
            movementVel = speedDefault;
			characterAnimator.SetFloat("OverDrive", 0);

			if (trailEffector != null)
			{
				Destroy(trailEffector);
			}
		}
	}

	public override void V_Update ()
	{
		base.V_Update ();
		if (isMine && state.ExtraState == 1)
		{
			if (!BoltNetwork.isServer)
			{
				overdriverTimer += Time.deltaTime;
			}
			// Shows the remaining fraction: 2 seconds into an 8 second overdrive, the bar is (8 -
			// 2) / 8 = 0.75.
			characterWorldHUD.SetCastBarAmount((overDriveDuration - overdriverTimer) / overDriveDuration);
		}
	}

	public override void DeadChanged ()
	{
		base.DeadChanged ();
		
		// Only the server resets ExtraState on death; the ExtraState callback then runs the exit
		// path of OverdriveStateChanged.
		if (BoltNetwork.isServer)
		{
			state.ExtraState = 0;
			overdriverTimer = 0;
		}

		if (shieldProjectile != null)
		{
			shieldProjectile.DestroyProjectile();
		}
	}

	public override void Unspawn ()
	{
		base.Unspawn ();
		state.ExtraState = 0;
		overdriverTimer = 0;
	}

	public void ProjectileShoot ()
	{
		Instantiate (projectileShootEffectPrefab, transform.position, Quaternion.identity);
		
		if (overdriveActivated == false)
		{
		PlaySoundEffect (1);
		} else
	{
			PlaySoundEffect (5);
	}
	}

	public void BasicAttackLand ()
	{
		PlaySoundEffect (0);
	}

	public void BasicAttackLandOD ()
	{
		PlaySoundEffect (4);
	}
	
	public void BasicAttackAir ()
	{
		PlaySoundEffect (0);
	}

	public void BasicAttackAirOD ()
	{
		PlaySoundEffect (4);
	}

	public void StartOverdrive ()
	{
		PlaySoundEffect (2);
	}

    protected override void OnValidate()
    {
        base.OnValidate();
        if (skillExplodeShield == null)
        {
            skillExplodeShield = gameObject.GetComponent<S_SHIELD_Explode>();
            if (skillExplodeShield == null)
            {
                Debug.LogError("Skill ExplodeShield Not Found");
            }
        }
    }

}
