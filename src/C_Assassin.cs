using UnityEngine;
using Bolt;

public class C_Assassin : CharacterBase
{
	[System.NonSerialized]
	public bool card_KillForInvis = false;

	[Header("Custom")]
	[Space(20)]
	public GameObject ShadowMarkTopPrefab;
	public GameObject ShadowMarkBtmPrefab;
	public GameObject VisualDistortionPrefab;
	public GameObject UltVisualDistortionPrefab;
	public S_Assassin_ExitInvis leaveInvis;
	[ReadOnly]
	public B_Assassin_Invisible invisibleBuff;
	public bool usedUltimate = false;
	public float ultTimer = 0f;

    //Initialize State callbacks.
	public override void SetStateCallbacks()
	{
		base.SetStateCallbacks();

		//A callback for when the player skill is cast.
		state.OnA0 += OnLandedAttack;
		//when the ulti is cast and later ends
		state.OnA1 += OnShadowFormEnd;
		//When air attack is cast
		state.OnA2 += OnAirAttack;
		//when ulti skill is cast
		state.OnS1 += OnShadowForm;
		//when switch ability is hit
		state.OnS3 += OnShadowSwitch;
		//when invis is cast
		state.OnS2 += OnInvisible;
		//when remove invis is cast
		state.OnA3 += OnExitInvisible;
	}

	public override void SimulateOwner(){
		base.SimulateOwner ();
		//while the ultimate is in use, block ultimate charging and count down its duration
		if (usedUltimate) {
			if (dontChargeUlt == false) {
				dontChargeUlt = true;
			}
		
			ultTimer += BoltNetwork.frameDeltaTime;
			if (ultTimer >= 7f) {
				usedUltimate = false;
				dontChargeUlt = false;
				ultTimer = 0;
			}
		}
		
	}

	/// <summary>
	/// With the card, a kill resets the invisibility skill, but only on the owning client and only
	/// while it is cooling down.
	/// </summary>
	public override void HasKilled (CharacterBase victim)
	{
		base.HasKilled (victim);
		if (card_KillForInvis) {
			if (isMine && GetComponent<S_Assassin_Invisible> ().isInCooldown) {
				GetComponent<S_Assassin_Invisible> ().RessetSkill ();
			}
		}
	}
    //Overrided to Assassin uses state 4 for invisible, and will not properly set animation if the value though EventCallback is set to something else than that, that's thus here as an exception.
    public override void SetAirState(float velY)
	{
		
	}

	/// <summary>
	/// Getting stunned on the server drops invisibility.
	/// </summary>
	protected override void AppliedStun_Server ()
	{
		base.AppliedStun_Server ();
		if (invisibleBuff != null) {
			invisibleBuff.DetachBuff ();
		}
	}
	/// <summary>
	/// Losing control also drops invisibility.
	/// </summary>
	public override void ControlLost ()
	{
		base.ControlLost ();
		if (invisibleBuff != null) {
			invisibleBuff.DetachBuff ();
		}
	}

	//SOUND

	private void OnLandedAttack()
	{
		PlaySoundEffect(0);
	}

	private void OnAirAttack(){
		PlaySoundEffect (1);
	}

	private void OnShadowForm(){
		PlaySoundEffect (4);
	}
	private void OnShadowFormEnd(){
		PlaySoundEffect (6);
	}
	private void OnShadowSwitch(){
		PlaySoundEffect (3);
	}
	/// <summary>
	/// Entering and leaving invisibility both play sound 7.
	/// </summary>
	private void OnInvisible(){
		PlaySoundEffect (7);
	}
	private void OnExitInvisible(){
		PlaySoundEffect (7);
	}

}
