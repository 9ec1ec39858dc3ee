/*
 * A character that enters flight when jump is double-tapped within 0.5 s, provided the flying
 * skill has energy left and isn't disabled. Holding jump keeps it flying and drains energy each
 * frame. The flight flag travels in the command's CustomInput. ProcessInputs copies that flag into
 * the networked ExtraBool and, while it is set, moves the character freely in eight directions
 * without gravity. A state callback on ExtraBool sets the animator's flying parameter.
 */
using UnityEngine;
using Bolt;
using System;

public class FlyingCharacter : CharacterBase 
{
	public S_FlyingPassive flyingSkill;

	private const string animatorFlyingParameter = "Flying";
	private bool _fly;

	[NonSerialized]
	public float flyingMovementRatio = 1.3f;

	private float flyDoubleTapDelay = 0.5f;
	/// <summary>
	/// Starting at 1, above the 0.5 s window, keeps the very first press from counting as a double
	/// tap.
	/// </summary>
	private float timeSinceLastJumpPress = 1;

	public bool isFlying
	{
		get {
			return state.ExtraBool;
		}
	}

	public override void SetStateCallbacks ()
	{
		base.SetStateCallbacks ();
		state.AddCallback ("ExtraBool", FlyingStateChanged);
	}

	public override void ControlLost ()
	{
		base.ControlLost ();
		_fly = false;
	}

	protected override void JumpInputPolling ()
	{
		timeSinceLastJumpPress += Time.deltaTime;
		if (GameInputManager.GetButtonDown (GameInputManager.controls.jump)) {
			if (timeSinceLastJumpPress < flyDoubleTapDelay && flyingSkill.energy > 0f && !flyingSkill.isDisabled) {
				_fly = true;
			} else {
				// Any jump press that doesn't start flight is an ordinary jump, and its time
				// starts the double-tap window.
				_jump = JumpInput.jump;
			}
			timeSinceLastJumpPress = 0;
		} else if (_fly) {
			// Flight ends when the button is released or the energy reads zero; otherwise energy
			// is spent in proportion to frame time.
			if (!GameInputManager.GetButton (GameInputManager.controls.jump) || flyingSkill.energy == 0f) {
				_fly = false;
			} else {
				flyingSkill.ConsumeEnergy (Time.deltaTime);
			}
		} else if (enableHoldJump && _jump == JumpInput.none && GameInputManager.GetButton (GameInputManager.controls.jump)) {
			_jump = JumpInput.hold;
		}
	}

	protected override void RessetInputPolling ()
	{
		base.RessetInputPolling ();
		_fly = false;
	}

	protected override void SetInput (ICharacterCommandsInput input)
	{
		// Set before the base call so the flag goes out with the rest of this frame's command.
		input.CustomInput = _fly;
		base.SetInput (input);
	}

	protected override void ProcessInputs (CharacterCommands cmd)
	{
		if (!cmd.Input.CustomInput) {
			state.ExtraBool = false;
			base.ProcessInputs (cmd);
		} else {
			state.ExtraBool = true;

			int xMovement = cmd.Input.MovementX;
			int yMovement = cmd.Input.MovementY;
			// Normalizing keeps diagonals at the same speed: input (1,1) becomes a unit vector
			// before being scaled by the walk speed times 1.3.
			Vector2 movement = new Vector2(xMovement, yMovement).normalized * movementVel * movementVelScale * flyingMovementRatio;
			// Vertical velocity is cleared so no gravity speed is left over when flight ends.
			characterController.velY = 0;
			characterController.DeltaMovementIgnoreGravity (movement);

			if (movement != Vector2.zero) {
				state.Running = true;
				if (movement.x > 0) {
					transform.localScale = Vector3.one;
					state.facingRight = true;
				} else if (movement.x < 0) {
					transform.localScale = new Vector3 (-1, 1, 1);
					state.facingRight = false;
				}
			} else {
				state.Running = false;
			}
		}
	}

	protected virtual void FlyingStateChanged ()
	{
		characterAnimator.SetFloat (animatorFlyingParameter, isFlying ? 1 : 0);
	}
}
