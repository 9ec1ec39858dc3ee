/*
 * Keeps a 12-slot ring buffer of a character's collider centres. Each NewState call writes one
 * slot and advances current, the next slot to write, wrapping to 0. RetrieveLagCompensatedState
 * turns a latency into a count of frames to step back from current, capped at 0.15 s. The overlap
 * helpers test a rectangle or circle against the rewound centre, using the collider's current
 * size. Slots never written stay null, and callers treat a null state as no hit.
 */
using UnityEngine;

public class LagCompensationStates : MonoBehaviour 
{
	public static float maxLagCompensation = 0.15f;
	public static int statesAmount = 12;

	public CharacterBase characterBase;
	public int current;
	public CharacterState[] characterStates = new CharacterState[statesAmount];

	private void Awake ()
	{
		characterBase = this.gameObject.GetComponent<CharacterBase> ();
		NewState ();
	}

	public void NewState ()
	{
		var newState = new CharacterState(characterBase.characterController.colliderBox.bounds.center);
		// Awake records one state at once, so a lookup for the newest state has something to
		// return from the start.
		characterStates [current] = newState;
		current++;
		if (current == statesAmount) {
			current = 0;
		}
	}

	public CharacterState RetrieveLagCompensatedState (float latencyCompensationAmount)
	{
		// Any latency at or below -1, such as a projectile's default of -100, skips rewinding and
		// returns the newest recorded state.
		if (latencyCompensationAmount > -1) {
			//Add 1 frame more so we are sure
			latencyCompensationAmount +=TimeManager.unscaledFrameDeltaTime * 1.0f;
			if (latencyCompensationAmount > maxLagCompensation) {
				latencyCompensationAmount = maxLagCompensation;
			}
			// Example with a 1/60 s frame: 0.1 s plus one frame is about 0.117 s, which floors to
			// 7 frames back; at the 0.15 s cap it is 9, still within 12 slots.
			int framesAmountToRollback = Mathf.FloorToInt (latencyCompensationAmount / TimeManager.unscaledFrameDeltaTime);
			int delayedState = current - (framesAmountToRollback);
			if (delayedState < 0) {
				// Wraps around the ring, e.g. current 3 minus 7 frames gives slot 8.
				delayedState = statesAmount + delayedState;
			}
			return characterStates [delayedState];
		} else {
			// current has already moved past the last write, so the slot just before it (wrapping)
			// is the newest sample.
			return characterStates [(current + statesAmount - 1) % statesAmount];
		}
	}
		
	public bool RectOverlapCharacterCollider (Vector2 center, Vector2 size, float latencyCompensation)
	{
		CharacterState state = RetrieveLagCompensatedState (latencyCompensation);
		if (state != null) {
			Vector2 targetCenter = state.colliderCenterPosition;
			return AuxiliarMethods.OvelapedRects (center, size, targetCenter, this.characterBase.characterCollider.size);
		} else {
			return false;
		}
	}

	public bool CircleOverlapCharacterCollider (Vector2 center, float radius, float latencyCompensation)
	{
		CharacterState state = RetrieveLagCompensatedState (latencyCompensation);
		if (state != null) {
			Vector2 targetCenter = state.colliderCenterPosition;
			return AuxiliarMethods.OverlapedRectAndCircle (targetCenter, this.characterBase.characterCollider.size, center, radius);
		} else {
			return false;
		}
	}

	public class CharacterState
	{
		public readonly Vector2 colliderCenterPosition;

		public CharacterState (Vector2 colliderCenterPos)
		{
			this.colliderCenterPosition = colliderCenterPos;
		}
	}
}
