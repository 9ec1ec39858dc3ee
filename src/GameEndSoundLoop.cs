using UnityEngine;

/// <summary>
/// Loops the victory or defeat music on the end screen's object until that object is destroyed.
/// </summary>
public class GameEndSoundLoop : MonoBehaviour
{
    private const string victoryLoopPath = "SoundEffects/Universal/Music/VictoryLoop";
    private const string defeatLoopPath = "SoundEffects/Universal/Music/DefeatLoop";

    [System.NonSerialized]
    public bool victory;
    [System.NonSerialized]
    public AudioSource loopSource;

    public static GameEndSoundLoop Create(GameObject host, bool victory)
    {
        GameEndSoundLoop soundLoop = host.AddComponent<GameEndSoundLoop>();
        soundLoop.victory = victory;

        soundLoop.loopSource = SoundManager.CreateNewGlobalAudioSource(host, 1f, SoundManager.MixerGroups.Map);
        soundLoop.loopSource.clip = Resources.Load<AudioClip>(victory ? victoryLoopPath : defeatLoopPath);
        soundLoop.loopSource.loop = true;
        soundLoop.loopSource.Play();
        return soundLoop;
    }
}
