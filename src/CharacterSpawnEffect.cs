/*
 * Pulses its uniform scale between the starting x scale and that times maxSizePercentageRatio
 * while fading the sprite's alpha, and destroys the object once alpha is 0.01 or less.
 */
using UnityEngine;

public class CharacterSpawnEffect : MonoBehaviour
{
	[Space(20)]
	public SpriteRenderer spriteRend;

	float maxSize;
	float minSize;
	public float maxSizePercentageRatio = 1.2f;

	public float sizeVel = 1.1f;
	public float fadeAmount = 0.5f;

	float dir = 1;

	// Start is called before the first frame update
	void Start()
    {
		minSize = transform.localScale.x;
		maxSize = transform.localScale.x * maxSizePercentageRatio;
	}

	// Update is called once per frame
	void Update()
    {
		// At sizeVel 1.1 per second from scale 1 with ratio 1.2, the peak comes after about 0.18 s
		// before shrinking back.
		var newScale = transform.localScale.x + (sizeVel * Time.deltaTime) * dir;

		if(newScale > maxSize)
		{
			newScale = maxSize;
			dir = -1;

		}
		else if(newScale < minSize)
		{
			newScale = minSize;
			dir = 1;
		}

		transform.localScale = new Vector2(newScale, newScale);

		if (spriteRend.color.a > 0.01f)
		{
			// A fadeAmount of 0.5 removes a full alpha in about two seconds.
			spriteRend.color -= new Color(0, 0, 0, fadeAmount * Time.deltaTime);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
