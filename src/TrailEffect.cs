/*
 * Leaves a trail of fading sprite copies. Every interval seconds it makes a hidden object with the
 * current sprite and transform, the trail color, a fixed sorting order, and a FadeAndDestroy using
 * fadeSpeed.
 */
using UnityEngine;

public class TrailEffect : MonoBehaviour 
{
    public SpriteRenderer spriteRend;

    private float counter;
    public float interval = 0.1f;
    public float fadeSpeed = 1f;
    public Color trailColor = Color.white;
    public int sortingOrder = -10;

    void Awake()
    {
        spriteRend = gameObject.GetComponent<SpriteRenderer>();
    }

    void Update () 
    {
        counter += Time.deltaTime;
        if (counter > interval) 
        {
            CreateTrail ();
            // Setting the counter back to 0 drops the overshoot. Example: interval 0.1 at 0.016 s
            // per frame makes a trail after 7 frames (0.112 s).
            counter = 0;
        }
    }

    void CreateTrail()
    {
        GameObject newTrail = new GameObject ();
        // Keeps the many trail objects out of the Hierarchy window.
        newTrail.hideFlags = HideFlags.HideInHierarchy;
        newTrail.transform.position = transform.position;
        // The copy has no parent, so this local scale acts as its world scale; it matches the
        // source only if the source has no scaled parent.
        newTrail.transform.localScale = transform.localScale;
        newTrail.transform.eulerAngles = transform.eulerAngles;

        SpriteRenderer newSpriteRend = newTrail.AddComponent<SpriteRenderer> ();
        newSpriteRend.sprite = spriteRend.sprite;
        newSpriteRend.color = trailColor;
        newSpriteRend.sortingLayerName = spriteRend.sortingLayerName;
        newSpriteRend.sortingOrder = sortingOrder;

        FadeAndDestroy newFade = newTrail.AddComponent<FadeAndDestroy> ();
        newFade.fadeSpeed = fadeSpeed;
    }
}
