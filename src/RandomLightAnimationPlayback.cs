/*
 * Its Start and Update are empty, so the component has no effect at runtime.
 */
using UnityEngine;

public class RandomLightAnimationPlayback : MonoBehaviour 
{
    private void Start()
    {
    }

    private void Update()
    { 
    }
}
