using UnityEngine;

/// <summary>
/// Loops the victory or defeat music on the end screen's object until that object is destroyed.
/// </summary>
public class GameEndSoundLoop : MonoBehaviour
{
    private const string victoryLoopPath = "SoundEffects/Universal/Music/VictoryLoop";
    private const string defeatLoopPath = "SoundEffects/Universal/Music/DefeatLoop";

    public static GameEndSoundLoop Create(GameObject host, bool victory)
    {
        GameEndSoundLoop soundLoop = host.AddComponent<GameEndSoundLoop>();

        AudioSource loopSource = SoundManager.CreateNewGlobalAudioSource(host, 1f, SoundManager.MixerGroups.Map);
        loopSource.clip = Resources.Load<AudioClip>(victory ? victoryLoopPath : defeatLoopPath);
        loopSource.loop = true;
        loopSource.Play();
        return soundLoop;
    }
}
