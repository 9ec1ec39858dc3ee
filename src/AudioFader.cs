/*
 * Fades an AudioSource's volume toward a target at a constant rate, then either runs a callback or
 * removes the source. A static factory attaches the fader to the source's GameObject and computes
 * the rate. Update steps the volume each frame and calls FadeEnd once the volume sits on the
 * target, and FadeEnd cleans up and removes the fader itself.
 */
using UnityEngine;

public class AudioFader : MonoBehaviour
{
	private AudioSource aSource;
	private float fadeSpeed;
	private float fadeTargetVolume;
	private bool alsoDestroyAudioSourceGameObject;
	private System.Action action;

	public static AudioFader CreateFadingAudioSourceActionAtFadeEnd(AudioSource _aSource, float _fadeTimeSeconds, float _fadeTargetVolume, System.Action _action)
	{
		_fadeTargetVolume = Mathf.Clamp01(_fadeTargetVolume);

		AudioFader aFader = _aSource.gameObject.AddComponent<AudioFader>();
		aFader.aSource = _aSource;
		aFader.fadeTargetVolume = _fadeTargetVolume;
		// Volume units per second needed to close the gap in the given time, e.g. 1.0 to 0.2 over
		// 2 s gives 0.4 per second.
		aFader.fadeSpeed = (Mathf.Abs(_fadeTargetVolume - _aSource.volume) / _fadeTimeSeconds);
		aFader.action = _action;

		return aFader;
	}

	public static AudioFader CreateFadingAudioSource(AudioSource _aSource, float _fadeTimeSeconds, float _fadeTargetVolume, bool _alsoDestroyAudioSourceGameObject)
	{
		AudioFader aFader = CreateFadingAudioSourceActionAtFadeEnd(_aSource, _fadeTimeSeconds, _fadeTargetVolume, null);
		aFader.alsoDestroyAudioSourceGameObject = _alsoDestroyAudioSourceGameObject;

		return aFader;
	}

	void Update()
	{
		if (aSource.volume == fadeTargetVolume)
		{
			FadeEnd();
		}
		else
		{
			aSource.volume = Mathf.MoveTowards(aSource.volume, fadeTargetVolume, fadeSpeed * Time.deltaTime);
		}
	}

	void FadeEnd()
	{
		if (action == null)
		{
			if (alsoDestroyAudioSourceGameObject)
			{
				Destroy(aSource.gameObject);
			}
			else
			{
				Destroy(aSource);
			}
		}
		else
		{
			action();
		}

		Destroy(this);
	}
}
