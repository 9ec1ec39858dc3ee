/*
 * Gives this character an empty SetAirState override, so none of the base air-state handling for
 * vertical velocity runs for it.
 */
using UnityEngine;
using Bolt;

public class C_TwilightCount : CharacterBase
{
	public override void SetAirState (float velY)
	{
	}
}
