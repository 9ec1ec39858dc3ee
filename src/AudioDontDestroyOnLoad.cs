using UnityEngine;

/// <summary>
/// Keeps one audio object alive across scene loads. Later copies destroy themselves.
/// </summary>
public class AudioDontDestroyOnLoad : MonoBehaviour
{
    public static AudioDontDestroyOnLoad instance;

    private void Awake()
    {
        if (instance == null)
        {
            //If I am the first instance, make me the Singleton
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            //If a Singleton already exists and you find
            //another reference in scene, destroy it!
            Destroy(this.gameObject);
        }
    }

    public void DestroyThis()
    {
        // Cleared first so that a copy in the next scene can become the instance.
        instance = null;
        Destroy(this.gameObject);
    }
}
