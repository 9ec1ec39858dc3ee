using UnityEngine;

/// <summary>
/// These event control the destruction for spawned effects used by effect animations
/// </summary>
public class EffectDestroyerEvent : MonoBehaviour {

    /// <summary>
    /// Meant to be called from animation events at the end of an effect.
    /// </summary>
    public void DestroyEffect() {
        GameObject.Destroy(this.gameObject);
    }

    public void DisableObject() {
        this.gameObject.SetActive(false);
    }
}
