using UnityEngine;

/// <summary>
/// Tints a linearly moving ship sprite by its depth inside its space after every placement, whether
/// the first one or a respawn.
/// </summary>
public class BackgroundEntityShip : BackgroundEntityLinearMovement 
{
    private SpriteRenderer spriteRend;

    private float maxBlueTone = 0.1f;

    protected override void Awake()
    {
        base.Awake();
        // Read once here because SetColor runs on every placement.
        spriteRend = gameObject.GetComponent<SpriteRenderer>();
    }

    public override void SetInitialState()
    {
        base.SetInitialState();
        SetColor();
    }

    public override  void ResetState()
    {
        base.ResetState();
        SetColor();
    }

    private void SetColor()
    {
        // Runs after the base call has set the new position. Example: min.z 0, max.z 10, z 10
        // gives the full 0.1 tint, color (0.9, 0.9, 1).
        float blueTone = (transform.position.z-entitySpace.min.z)*(maxBlueTone/(entitySpace.max.z-entitySpace.min.z));
        spriteRend.color = new Color(1-blueTone,1-blueTone,1);
    }
}
