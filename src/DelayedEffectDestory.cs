/*
 * Destroys its own GameObject time seconds after Start, using a coroutine that waits with
 * WaitForSeconds.
 */
using UnityEngine;
using System.Collections;

public class DelayedEffectDestory : MonoBehaviour 
{
    [SerializeField]
    public float time = 0;
    void Start () 
    {
	    StartCoroutine(waitAndDestroy(time));
    }

    IEnumerator waitAndDestroy(float time) 
    {
        yield return new WaitForSeconds(time);
        GameObject.Destroy(gameObject);
    }
}
