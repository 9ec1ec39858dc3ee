/*
 * Shows an arrow sprite loaded from Resources. It sizes the arrow by scaling against the sprite's
 * own bounds, points it along an angle or toward a target, and hides it by deactivating the
 * object.
 */
using UnityEngine;

public class SkillArrowIndicator: MonoBehaviour 
{
    public SpriteRenderer spriteRend;

    /// <summary>
    /// True while the object is inactive, that is while the arrow is hidden.
    /// </summary>
    public bool isHide{ get{ return !gameObject.activeSelf; } }

    public static SkillArrowIndicator CreateIndicator()
    {
        GameObject indicatorObject = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Effects/SkillArrowIndicator"));
        SkillArrowIndicator aSIR = indicatorObject.GetComponent<SkillArrowIndicator>();
        return aSIR;
    }

    public static SkillArrowIndicator CreateIndicator(float length)
    {
        SkillArrowIndicator aSIR = CreateIndicator();
        aSIR.SetLength(length);
        return aSIR;
    }

    public static SkillArrowIndicator CreateIndicator(float length, float width)
    {
        SkillArrowIndicator aSIR = CreateIndicator();
        // Each setter keeps the other axis's scale, so width and length can be set in either
        // order.
        aSIR.SetWidth(width);
        aSIR.SetLength(length);
        return aSIR;
    }

    public void SetLength(float length)
    {
        // Example: a sprite 2 units tall with length 5 gives scale.y 2.5. Scale z is always reset
        // to 1.
        transform.localScale = new Vector3 (transform.localScale.x,length/spriteRend.sprite.bounds.size.y, 1);
    }

    public void SetWidth(float width)
    {
        transform.localScale = new Vector3 (width/spriteRend.sprite.bounds.size.x, transform.localScale.y , 1);
    }

    public void SetColor(Color color)
    {
        spriteRend.color = color;
    }

    public void Hide(bool v = true)
    {
        gameObject.SetActive (!v);
    }

    public void SetArrow(Vector2 position, float angle)
    {
        transform.position = position;
        // Length runs along local y. Rotating by angle minus 90 turns local +y to the direction at
        // the given angle from +x.
        transform.eulerAngles = new Vector3(0, 0, angle - 90);
    }

    public void SetArrow(Vector2 position, Vector2 targetPositionDirection, float positionOffset)
    {
        Vector2 direction = targetPositionDirection - position;
        // Example: position (0,0), target (3,4), offset 1 place the arrow at (0.6, 0.8), pointing
        // at the target.
        SetArrow (position + direction.normalized*positionOffset, AuxiliarMethods.AngleVector (direction));
    }

}
