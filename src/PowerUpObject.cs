/*
 * Handles the sound and lifetime of a spawned power-up. It plays pwSounds[0] from its own
 * AudioSource on Start and pwSounds[1] at its position on Remove, then destroys its GameObject.
 * buffTypeID is the buff id the spawner gives to whoever picks it up.
 */
using UnityEngine;
public class PowerUpObject : MonoBehaviour
{
    public byte buffTypeID;
    [System.NonSerialized]
    public AudioSource powerupSoundSource;
    [System.NonSerialized]
    public Animator powerAnim;
    public AudioClip[] pwSounds;

    void Awake()
    {
        powerupSoundSource = GetComponent<AudioSource>();

        if (GetComponent<Animator>() != null)
        {
            powerAnim = GetComponent<Animator>();
        }

        // Routes the source through the Map mixer group before Start plays the spawn sound through
        // it.
        SoundManager.ConfigureAudioSource(powerupSoundSource, SoundManager.MixerGroups.Map);
    }

    void Start()
    {
        SpawnAnimation();
    }

    public void Remove()
    {
        SoundManager.PlayOneShotAudioAtPosition(transform.position, pwSounds[1], 0.2f, SoundManager.MixerGroups.Map);

        if (powerAnim != null)
        {
            DestorySelf();
        }
        else
        {
            DestorySelf();
        }
    }

    public void DestorySelf()
    {
        Destroy(gameObject);
    }

    public void SpawnAnimation()
    {
        powerupSoundSource.PlayOneShot(pwSounds[0]);
    }
}
