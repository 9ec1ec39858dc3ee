/*
 * Lowers the sprite's alpha by fadeSpeed per second each frame and destroys the object once alpha
 * is 0.01 or below.
 */
using UnityEngine;

public class FadeAndDestroy : MonoBehaviour
{

    public SpriteRenderer spriteRend;
    public float fadeSpeed = 1f;

    void Awake()
    {
        spriteRend = gameObject.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (spriteRend.color.a > 0.01f)
        {
            spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, spriteRend.color.a - (fadeSpeed * Time.deltaTime));
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
