/*
 * Axis-aligned rectangular map area whose bounds come from its transform position and half-size,
 * with overlap, containment and point tests against those bounds.
 */
using UnityEngine;

/// <summary>
/// Base class for an area in a map. Detects where characters are.
/// </summary>
public class GameArea : MonoBehaviour 
{
    public bool edit;
    [ReadOnly]
    public Vector2 center;

    [ReadOnly]
    public Vector2 max;

    [ReadOnly]
    public Vector2 min;

    /// <summary>
    /// Half-extent from the centre, not the full size: size (1,1) at (0,0) gives bounds from
    /// (-1,-1) to (1,1).
    /// </summary>
    public Vector2 size = Vector2.one;

    /// <summary>
    /// center, min and max are set only here, so they reflect the transform as of the last
    /// validation, not any later move.
    /// </summary>
    public void OnValidate() 
    {
        //Calculate center
        center = transform.position;
        max = new Vector2(transform.position.x + size.x, transform.position.y + size.y);
        min = new Vector2(transform.position.x - size.x, transform.position.y - size.y);
    }

    /// <summary>
    /// True when the collider's bounds overlap the area at all; touching edges count as inside.
    /// </summary>
    public bool isCharacterInside(CharacterBase character)
    {
        if (character.characterCollider.bounds.min.x > max.x) 
        {
            return false;
        }
        if (character.characterCollider.bounds.min.y > max.y) 
        {
            return false;
        }
        if (character.characterCollider.bounds.max.x < min.x) 
        {
            return false;
        }
        if (character.characterCollider.bounds.max.y < min.y) 
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when the collider's bounds lie wholly within the area; equal edges are allowed.
    /// </summary>
    public bool isCharacterStrictlyInside(CharacterBase character)
    {
        if (character.characterCollider.bounds.max.x > max.x)
        {
            return false;
        }
        if (character.characterCollider.bounds.max.y > max.y)
        {
            return false;
        }
        if (character.characterCollider.bounds.min.x < min.x)
        {
            return false;
        }
        if (character.characterCollider.bounds.min.y < min.y)
        {
            return false;
        }
        return true;
    }

    public bool isPointInside(Vector2 point)
    {
        if (point.x < min.x || point.x > max.x)
        {
            return false;
        }
        if (point.y < min.y || point.y > max.y)
        {
            return false;
        }
        return true;
    }
}

/// <summary>
/// Team spawn area class
/// </summary>
public class TeamSpawnArea : GameArea
{
}
