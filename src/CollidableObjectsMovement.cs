/*
 * Moves a box-collider object by a delta, first along x and then along y. Before each axis move it
 * pushes any character overlapping the swept box to that box's edge. The server checks every alive
 * character whose collision mask includes this object's layer. A client checks only its own
 * character, and only while it has control. CastXConfigurations or CastYConfigurations write the
 * shared max and min fields. CastBoxAgainstCharacter and the Set*CollisionPosition methods then
 * read them, so the cast must run first for the same axis.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class CollidableObjectsMovement : MonoBehaviour
{
    private BoxCollider2D colliderBox;

    /// <summary>
    /// Corners of the swept box for the current axis move, refreshed on each move.
    /// </summary>
    private Vector2 max;
    private Vector2 min;
    /// <summary>
    /// Shrinks the edges that don't lead the move, so a character only touching them isn't counted
    /// as hit.
    /// </summary>
    private float tolerance = .05f;

    void Awake()
    {
        colliderBox = gameObject.GetComponent<BoxCollider2D>();
    }

    public void DeltaMovement(Vector2 deltaMovement)
    {
        if (BoltNetwork.isServer)
        {
            // A zero component is skipped, and the object does not move on that axis.
            if (deltaMovement.x != 0)
            {
                MovX_Server(deltaMovement.x);
            }

            if (deltaMovement.y != 0)
            {
                MovY_Server(deltaMovement.y);
            }
        }
        else
        {
            if (deltaMovement.x != 0)
            {
                MovX_Client(deltaMovement.x);
            }

            if (deltaMovement.y != 0)
            {
                MovY_Client(deltaMovement.y);
            }
        }
    }

    private void MovX_Server(float movement)
    {
        CastXConfigurations(movement);

        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
        {
            CharacterBase character  = Manager.singleton.AliveCharacters[i];

            if (AuxiliarMethods.isLayerInLayerMask(gameObject.layer, character.characterController.layerCollisionMask) && CastBoxAgainstCharacter(character) )
            {
                SetXCollisionPosition(movement, character);                
            }
        }

        // The object moves itself only after the characters are pushed, and it moves on every peer
        // whether or not anything was hit.
        transform.position = new Vector2(transform.position.x + movement, transform.position.y);
    }

    private void MovY_Server(float movement)
    {
        CastYConfigurations(movement);

        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
        {
            CharacterBase character = Manager.singleton.AliveCharacters[i];

            if (AuxiliarMethods.isLayerInLayerMask(gameObject.layer, character.characterController.layerCollisionMask) &&  CastBoxAgainstCharacter(character) )
            {
                SetYCollisionPosition(movement, character);
            }
        }

        transform.position = new Vector2(transform.position.x, transform.position.y + movement);
    }

    private void MovX_Client(float movement)
    {
        CharacterBase character = PlayerManager.my.playerCharacter;

        // The object still moves when there is no local character.
        if (character != null && character.entity.hasControl)
        {
            CastXConfigurations(movement);

            if (AuxiliarMethods.isLayerInLayerMask(gameObject.layer, character.characterController.layerCollisionMask) && CastBoxAgainstCharacter(character) )
            {
                SetXCollisionPosition(movement, character);
            }
        }
        
        transform.position = new Vector2(transform.position.x + movement, transform.position.y);
    }

    private void MovY_Client(float movement)
    {
        CharacterBase character = PlayerManager.my.playerCharacter;

        if (character != null && character.entity.hasControl)
        {
            CastYConfigurations(movement);

            if (AuxiliarMethods.isLayerInLayerMask(gameObject.layer, character.characterController.layerCollisionMask) && CastBoxAgainstCharacter(character))
            {
                SetYCollisionPosition(movement, character);
            }
        }
        
        transform.position = new Vector2(transform.position.x, transform.position.y + movement);
    }

    private void SetXCollisionPosition(float movement, CharacterBase character)
    {
        if (movement > 0)
        {
            // Example: moving +0.5 with bounds max.x 2 gives a swept max.x of 2.5; a character
            // with extents.x 0.3 is put at x 2.8. No collider offset is applied on x.
            character.transform.position = new Vector3(max.x + character.characterCollider.bounds.extents.x, character.transform.position.y);
        }
        else
        {
            character.transform.position = new Vector3(min.x - character.characterCollider.bounds.extents.x, character.transform.position.y);
        }
    }

    private void SetYCollisionPosition(float movement, CharacterBase character)
    {
        // Example: max.y 3, extents.y 0.5, offset.y 0.2, scale.y 1 give a transform y of 3.3, so
        // the collider's bottom sits on the swept top.
        if (movement > 0)
            character.transform.position = new Vector3(character.transform.position.x, max.y + character.characterCollider.bounds.extents.y - character.characterCollider.offset.y*character.transform.localScale.y);
        else
            character.transform.position = new Vector3(character.transform.position.x, min.y - character.characterCollider.bounds.extents.y - character.characterCollider.offset.y*character.transform.localScale.y);
    }

    private void CastXConfigurations(float movement)
    {
        if (movement > 0)
        {
            // Example: bounds x 0..2, y 0..1, moving +0.5 give max (2.5, 0.95) and min (0.05,
            // 0.05).
            max = new Vector2(colliderBox.bounds.max.x + movement, colliderBox.bounds.max.y - tolerance);//up
            min = new Vector2(colliderBox.bounds.min.x + tolerance, colliderBox.bounds.min.y + tolerance);//down
        }
        else
        {
            max = new Vector2(colliderBox.bounds.max.x - tolerance, colliderBox.bounds.max.y - tolerance);//up
            min = new Vector2(colliderBox.bounds.min.x + movement, colliderBox.bounds.min.y + tolerance);//down
        }
    }

    private void CastYConfigurations(float movement)
    {
        if (movement > 0)
        {
            max = new Vector2(colliderBox.bounds.max.x - tolerance, colliderBox.bounds.max.y + movement);//up
            min = new Vector2(colliderBox.bounds.min.x + tolerance, colliderBox.bounds.min.y + tolerance);//down
        }
        else
        {
            max = new Vector2(colliderBox.bounds.max.x - tolerance, colliderBox.bounds.max.y - tolerance);//up
            // Moving down stretches min.y by the negative movement, so the box covers the path
            // below.
            min = new Vector2(colliderBox.bounds.min.x + tolerance, colliderBox.bounds.min.y + movement);//down
        }
    }

    private bool CastBoxAgainstCharacter(CharacterBase character)
    {
        // An axis-aligned overlap test. The comparisons are strict, so a collider that exactly
        // touches an edge counts as overlapping.
        if (character.characterCollider.bounds.min.x > max.x)
            return false;

        if (character.characterCollider.bounds.min.y > max.y)
            return false;

        if (character.characterCollider.bounds.max.x < min.x)
            return false;

        if (character.characterCollider.bounds.max.y < min.y)
            return false;

        return true;
    }
}
