using System.Collections;
using UnityEngine;

/// <summary>
/// Sound of a buff's visual object: plays one of its clips once, then loops another. The clips are
/// set on the prefab; callers pick them by index.
/// </summary>
public class BuffSoundBase : MonoBehaviour
{
    public AudioClip[] sounds;

    protected AudioSource audioSource;

    public virtual void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();
        SoundManager.ConfigureAudioSource(audioSource, SoundManager.MixerGroups.Player);
    }

    /// <summary>
    /// Plays sounds[introID] once and, after delay seconds, loops sounds[loopID].
    /// </summary>
    protected IEnumerator inOutroSound(int introID, float delay, int loopID)
    {
        audioSource.PlayOneShot(sounds[introID]);
        yield return new WaitForSeconds(delay);
        changeSoundLoop(loopID);
    }

    public void changeSoundLoop(int loopID)
    {
        audioSource.clip = sounds[loopID];
        audioSource.loop = true;
        audioSource.Play();
    }
}
