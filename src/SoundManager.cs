using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Routes every game sound through the master mixer: a source goes to the mixer group named like
/// its MixerGroups value. One-shots play from a temporary object destroyed when the clip ends.
/// </summary>
public static class SoundManager
{
    /// <summary>
    /// Mixer group names. Player_Unscaled is not bent by the slow-motion pitch ("SFXPitch").
    /// </summary>
    public enum MixerGroups
    {
        Player,
        Player_Unscaled,
        Map
    }

    private const string masterMixerPath = "Audio/MasterMixer";

    /// <summary>
    /// Exposed parameters: "SFXVol", "SFX_UnscaledVol", "BGMVol" (GamePreferences) and
    /// "SFXPitch", "BGMPitch" (TimeManager).
    /// </summary>
    public static AudioMixer masterMixer;

    public static void Initialize()
    {
        masterMixer = Resources.Load<AudioMixer>(masterMixerPath);
        if (masterMixer == null)
            Debug.LogError("Missing master mixer: " + masterMixerPath);
    }

    /// <summary>
    /// Also called from OnValidate, which the editor runs before Initialize; the group is then left
    /// unset.
    /// </summary>
    public static void ConfigureAudioSource(AudioSource source, MixerGroups group)
    {
        source.playOnAwake = false;
        if (masterMixer != null)
            source.outputAudioMixerGroup = masterMixer.FindMatchingGroups(group.ToString())[0];
    }

    /// <summary>
    /// A 2D source on host, heard the same wherever the listener is.
    /// </summary>
    public static AudioSource CreateNewGlobalAudioSource(GameObject host, float volume, MixerGroups group)
    {
        AudioSource source = host.AddComponent<AudioSource>();
        source.volume = volume;
        ConfigureAudioSource(source, group);
        return source;
    }

    /// <summary>
    /// Starts looping clip from host's position until the caller stops it.
    /// </summary>
    public static AudioSource CreateLoopableAudioSourceAtObject(GameObject host, AudioClip clip, float volume, MixerGroups group)
    {
        AudioSource source = CreateNewGlobalAudioSource(host, volume, group);
        source.spatialBlend = 1f;
        source.clip = clip;
        source.loop = true;
        source.Play();
        return source;
    }

    public static void PlayOneShotAudioAtPosition(Vector3 position, AudioClip clip, float volume, MixerGroups group)
    {
        PlayOneShot(position, null, clip, volume, 1f, 1f, group);
    }

    /// <summary>
    /// Plays where the object is now; the sound stays there and outlives the object.
    /// </summary>
    public static void PlayOneShotAudioAtObject(GameObject target, AudioClip clip, float volume, MixerGroups group)
    {
        PlayOneShot(target.transform.position, null, clip, volume, 1f, 1f, group);
    }

    /// <summary>
    /// The sound moves with target and stops if target is destroyed.
    /// </summary>
    public static void PlayOneShotAudioFollowingTransform(Transform target, AudioClip clip, float volume, MixerGroups group)
    {
        PlayOneShot(target.position, target, clip, volume, 1f, 1f, group);
    }

    public static void PlayOneShotGlobalAndDestroySelf(Vector3 position, AudioClip clip, float volume, MixerGroups group)
    {
        PlayOneShot(position, null, clip, volume, 1f, 0f, group);
    }

    /// <summary>
    /// The pitch is drawn locally, so peers may hear different pitches.
    /// </summary>
    public static void PlayOneShotRandomPitchAudioSourceAndDestroySelf(Vector3 position, AudioClip clip, float volume, float minPitch, float maxPitch, MixerGroups group)
    {
        PlayOneShot(position, null, clip, volume, Random.Range(minPitch, maxPitch), 1f, group);
    }

    private static void PlayOneShot(Vector3 position, Transform parent, AudioClip clip, float volume, float pitch, float spatialBlend, MixerGroups group)
    {
        GameObject soundObject = new GameObject("OneShotAudio");
        soundObject.transform.position = position;
        if (parent != null)
            soundObject.transform.SetParent(parent, true);

        AudioSource source = CreateNewGlobalAudioSource(soundObject, volume, group);
        source.pitch = pitch;
        source.spatialBlend = spatialBlend;
        source.PlayOneShot(clip);

        // A clip lasts length / pitch; a placeholder clip of length 0 goes at the end of the frame.
        Object.Destroy(soundObject, clip != null ? clip.length / pitch : 0f);
    }
}
