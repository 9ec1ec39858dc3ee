/*
 * Runs the base buff-sound setup, then starts the inherited inOutroSound coroutine with fixed
 * arguments.
 */
using UnityEngine;

public class Assassin_MarkBuffSounds : BuffSoundBase
{
	public override void Awake () 
	{
		base.Awake ();

		StartCoroutine (inOutroSound(1,1.1f,0));
	}
}
