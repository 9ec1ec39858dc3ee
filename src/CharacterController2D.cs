/*
 * Moves a box-collider body kinematically by box-casting each axis and snapping to whatever it
 * hits. DeltaMovement takes per-second velocities, adds velY and a fading knockback, scales by
 * Bolt's frame delta and moves Y before X. MovementY accumulates gravity in velY, resolves one-way
 * platforms and updates the landed state. Each axis stores its hit in collX or collY, and with
 * callCollisions set the enter, stay and exit callbacks are raised against the previous hit.
 * FitToClosestPosition separately pushes the body out of overlaps.
 */
using System;
using UnityEngine;

public class CharacterController2D : MonoBehaviour
{
    public float gravityScale = 1;  //tweakable per enemy
	[ReadOnly]
	public float checkLandedThreshold = 0.01f;
	/// <summary>
	/// Knockback deceleration in units per second squared; it drives both FadeKnockBack and the
	/// distance-speed conversions.
	/// </summary>
	public float knockBackReductionSpeed = 30;

	[ReadOnly]
	public float velY;
    [ReadOnly]
    public float velX;
    [NonSerialized]
    public BoxCollider2D colliderBox;
    [NonSerialized]
    public float toleranceWidht;
    /// <summary>
    /// Cast sizes computed once in Awake: index 0 for horizontal casts, index 1 for vertical casts
    /// and platform overlaps.
    /// </summary>
    Vector2[] boxesSize;
	[NonSerialized]
	public int layerCollisionMask;
    [NonSerialized]
    public int oneWayPlatformCollisionMask;

    bool _isLanded = false;

    public bool isLanded
    {
        get { return _isLanded; }
    }

    Collider2D _landedCollider;

    public Collider2D landedCollider
    {
        get { return _landedCollider; }
    }

    Vector2 _knockBackSpeed;

    public Vector2 knockBackSpeed
    {
        get { return _knockBackSpeed; }
    }

    [NonSerialized]
    public Coll2D collX;
    [NonSerialized]
    public Coll2D collY;
    [NonSerialized]
    public Coll2D lastCollX;
    [NonSerialized]
    public Coll2D lastCollY;

    [NonSerialized]
    public bool callCollisions = false;

    public delegate void CollisionCallback(Coll2D coll);
    public CollisionCallback OnHorizontalCollisionEnter;
    public CollisionCallback OnHorizontalCollisionStay;
    public CollisionCallback OnHorizontalCollisionExit;

    public CollisionCallback OnVerticalCollisionEnter;
    public CollisionCallback OnVerticalCollisionStay;
    public CollisionCallback OnVerticalCollisionExit;

    private void Awake()
    {
        colliderBox = gameObject.GetComponent<BoxCollider2D>();
        toleranceWidht = 0.05f; // Tolerance made so that the spriteSize isnt too big and breaks the margins

        boxesSize = new Vector2[2];

        collX = new Coll2D();
        collY = new Coll2D();

        lastCollX = new Coll2D(0, new RaycastHit2D());
        lastCollY = new Coll2D(0, new RaycastHit2D());

        // Width uses world bounds but height uses the collider's local size, so only x reflects
        // scale. With the cast origin shifted by the tolerance, the leading edge lines up with the
        // collider: width 1 and tolerance 0.05 give a 0.9 box centred 0.05 forward, front edge at
        // centre + 0.5.
        boxesSize[0] = new Vector2(colliderBox.bounds.size.x - toleranceWidht * 2, colliderBox.size.y - toleranceWidht);
        boxesSize[1] = new Vector2(colliderBox.bounds.size.x - toleranceWidht, colliderBox.size.y - toleranceWidht * 2);
    }

    public void FitToClosestPosition()
    {
        FitToClosestPositionInternal(1);
    }

    /// <summary>
    /// Each call makes at most one push out of one overlapping collider and recurses. A sixth push
    /// is always followed by the seventh call teleporting to the map's unstuck point, or to the
    /// origin.
    /// </summary>
    void FitToClosestPositionInternal(int currentLoop)
    {
        if (currentLoop > 6)
        {
            if (MapInfo.singleton.unstuckPosition != null)
            {
                transform.position = MapInfo.singleton.unstuckPosition.position;
            }
            else
            {
                transform.position = Vector3.zero;
            }
            return;
        }
        currentLoop += 1;

        // The overlap box is shrunk by twice the tolerance on each axis, so merely touching a
        // neighbour does not count.
        Collider2D overlappedCollider = Physics2D.OverlapBox(colliderBox.bounds.center, new Vector2(colliderBox.bounds.size.x - toleranceWidht * 2, colliderBox.size.y - toleranceWidht * 2), 0f, layerCollisionMask);

        if (overlappedCollider != null)
        {
            var center = colliderBox.bounds.center - overlappedCollider.bounds.center;

            float distX = 0f;
            float distY = 0f;

            // Negative distances are penetration depths along each axis, measured on the side
            // where the body's centre lies.
            if (center.x > 0)
            {
                distX = colliderBox.bounds.min.x - overlappedCollider.bounds.max.x;
            }
            else
            {
                distX = -(colliderBox.bounds.max.x - overlappedCollider.bounds.min.x);
            }

            if (center.y > 0)
            {
                distY = colliderBox.bounds.min.y - overlappedCollider.bounds.max.y;
            }
            else
            {
                distY = -(colliderBox.bounds.max.y - overlappedCollider.bounds.min.y);
            }

            // The shallower penetration wins: distX -0.2 and distY -0.5 push sideways by 0.2. If
            // neither distance is negative, nothing moves and recursion stops.
            if (distX >= distY && distX < 0)
            {
                if (center.x > 0)
                {
                    transform.position = new Vector3(overlappedCollider.bounds.max.x + colliderBox.bounds.extents.x, transform.position.y);
                }
                else
                {
                    transform.position = new Vector3(overlappedCollider.bounds.min.x - colliderBox.bounds.extents.x, transform.position.y);
                }

                FitToClosestPositionInternal(currentLoop);
            }
            else if (distY > distX && distY < 0)
            {
                if (center.y > 0)
                {
                    // Vertical placement subtracts the scaled collider offset, so the collider
                    // rather than the transform rests against the edge.
                    transform.position = new Vector3(transform.position.x, overlappedCollider.bounds.max.y + colliderBox.bounds.extents.y - colliderBox.offset.y * transform.localScale.y);
                }
                else
                {
                    transform.position = new Vector3(transform.position.x, overlappedCollider.bounds.min.y - colliderBox.bounds.extents.y - colliderBox.offset.y * transform.localScale.y);
                }

                FitToClosestPositionInternal(currentLoop);
            }
        }
    }

    public void DeltaMovement(Vector2 movement)
    {
        DeltaMovement(movement, false);
    }

    public void DeltaMovement(Vector2 movement, bool ignoreOneWayPlatform)
    {
        velX = movement.x;
        // Example: movement (5,0), velY -2, knockback (3,0) and a frame delta of 1/60 give a step
        // of (8/60, -2/60).
        movement = (new Vector2(movement.x, movement.y + velY) + knockBackSpeed)* BoltNetwork.frameDeltaTime;
        FadeKnockBack();
        Movement(movement, ignoreOneWayPlatform);
    }

    public void Movement(Vector2 movement)
    {
        Movement(movement, false);
    }

    public void Movement(Vector2 movement, bool ignoreOneWayPlatform)
    {
        // Y moves first, so the horizontal cast starts from the already-corrected height.
        MovementY(movement.y, ignoreOneWayPlatform);
        MovementX(movement.x);
    }

    public void DeltaMovementIgnoreGravity(Vector2 movement)
    {
        DeltaMovementIgnoreGravity(movement, false);
    }

    public void DeltaMovementIgnoreGravity(Vector2 movement, bool ignoreOneWayPlatform)
    {
        velX = movement.x;
        movement = (movement + knockBackSpeed) * BoltNetwork.frameDeltaTime;
        FadeKnockBack();

        var tempGrav = gravityScale;
        // Zeroing gravityScale makes the AddGravitationalVelocity inside MovementY add nothing;
        // the old scale is restored after the move.
        gravityScale = 0;

        if(movement.y != 0)
        {
            MovementY(movement.y, ignoreOneWayPlatform);
        }
        else
        {
            // With no vertical step only the ground probe runs, so velY and height stay as they
            // are.
            CheckLanded();
        }

        MovementX(movement.x);
        gravityScale = tempGrav;
    }

    void MovementX(float movX)
    {
        if (movX == 0)
        {
            // Clearing collX even when not moving lets the collision check raise Exit for a
            // previous horizontal hit.
            collX.SetValues(0, new RaycastHit2D());

            if (callCollisions)
            {
                CheckCollisionsChangesX();
            }

            return;
        }

        RaycastHit2D rayHit;

        if (movX < 0)
        {
            rayHit = Physics2D.BoxCast(new Vector2(colliderBox.bounds.center.x - toleranceWidht, colliderBox.bounds.center.y), boxesSize[0], 0, Vector2.right, movX, layerCollisionMask);
        }
        else
        {
            rayHit = Physics2D.BoxCast(new Vector2(colliderBox.bounds.center.x + toleranceWidht, colliderBox.bounds.center.y), boxesSize[0], 0, Vector2.right, movX, layerCollisionMask);
        }

        // Stored speed is per second: movX 0.1 with a frame delta of 1/60 records 6.
        collX.SetValues(movX / BoltNetwork.frameDeltaTime, rayHit);

        if (rayHit.collider == null)
        {
            transform.position += new Vector3(movX, 0);
        }
        else
        {
            if (movX < 0)
            {
                // On a hit the body snaps flush to the hit collider's facing side and horizontal
                // knockback is dropped.
                transform.position = new Vector3(rayHit.collider.bounds.max.x + colliderBox.bounds.extents.x, transform.position.y);
            }
            else
            {
                transform.position = new Vector3(rayHit.collider.bounds.min.x - colliderBox.bounds.extents.x, transform.position.y);
            }

            SetKnockBackSpeed(new Vector2(0, knockBackSpeed.y));
        }

        if (callCollisions)
        {
            CheckCollisionsChangesX();
        }
    }

    void MovementY(float movY, bool ignoreOneWayPlatforms)
    {
        bool checkLanded = false;
        // A zero step becomes a probe down by checkLandedThreshold that refreshes the landed state
        // without moving.
        if (movY == 0)
        {
            movY = -checkLandedThreshold;
            checkLanded = true;
        }

        RaycastHit2D rayHit;

        if (movY <= 0)
        {
            if (ignoreOneWayPlatforms)
            {
                // Dropping through: only layerCollisionMask is cast, so one-way platforms are not
                // hit.
                rayHit = Physics2D.BoxCast(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y - toleranceWidht), boxesSize[1], 0, Vector2.up, movY, layerCollisionMask);
            }
            else
            {
                // Platforms already overlapping the body are excluded, so the body is not caught
                // on a platform it is inside.
                var ignoredOneWayPlatforms = GetIgnoredOneWayPlatforms();

                // The ignore layer must be out of the collision mask and the one-way platform
                // layer must be the platforms' own; the swap has to wrap the single cast with no
                // yield between.
                SetToLayer(ignoredOneWayPlatforms, MapInfo.ignoreLayerID); //Ignore one way works this way, objects are moved to a layer out of the collision mask and then put back to normal these 2 lines synchronously, so there are no physical bugs 
                rayHit = Physics2D.BoxCast(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y - toleranceWidht), boxesSize[1], 0, Vector2.up, movY, layerCollisionMask | oneWayPlatformCollisionMask);
                SetToLayer(ignoredOneWayPlatforms, MapInfo.oneWayPlatformLayerID);
            }
        }
        else
        {
            // Upward casts use only layerCollisionMask, so one-way platforms never stop upward
            // motion.
            rayHit = Physics2D.BoxCast(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y + toleranceWidht), boxesSize[1], 0, Vector2.up, movY, layerCollisionMask);
        }

        collY.SetValues(movY / BoltNetwork.frameDeltaTime, rayHit);

        if (rayHit.collider == null)
        {
            SetLanded(false, null);

            if (!checkLanded)
            {
                // A probe never moves the body, but gravity is still added to velY below.
                transform.position += new Vector3(0, movY);
            }

            AddGravitationalVelocity();
        }
        else
        {
            // Any vertical hit clears velY; only a downward hit counts as landing, and a ceiling
            // hit clears landed.
            velY = 0;

            if (movY < 0)
            {
                transform.position = new Vector3(transform.position.x, rayHit.collider.bounds.max.y + colliderBox.bounds.extents.y - colliderBox.offset.y * transform.localScale.y);
                SetLanded(true, rayHit.collider);
            }
            else
            {
                transform.position = new Vector3(transform.position.x, rayHit.collider.bounds.min.y - colliderBox.bounds.extents.y - colliderBox.offset.y * transform.localScale.y);
                SetLanded(false, null);
            }

            SetKnockBackSpeed(new Vector2(knockBackSpeed.x, 0));
        }

        if (callCollisions)
        {
            CheckCollisionsChangesY();
        }
    }

    public void AddGravitationalVelocity()
    {
        // Example: gravity -9.81, frame delta 1/60 and scale 1 change velY by about -0.1635 per
        // frame.
        velY = velY + Physics2D.gravity.y * BoltNetwork.frameDeltaTime * gravityScale;
    }

	public void CheckLanded()
	{
        // Same layer swap as MovementY, probing downward by checkLandedThreshold with platforms
        // included.
        var ignoredOneWayPlatforms = GetIgnoredOneWayPlatforms();

        SetToLayer(ignoredOneWayPlatforms, MapInfo.ignoreLayerID); //Ignore one way works this way, objects are moved to a layer out of the collision mask and then put back to normal these 2 lines synchronously, so there are no physical bugs 
        RaycastHit2D rayHit = Physics2D.BoxCast(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y - toleranceWidht), boxesSize[1], 0, Vector2.down, checkLandedThreshold, layerCollisionMask | oneWayPlatformCollisionMask);
        SetToLayer(ignoredOneWayPlatforms, MapInfo.oneWayPlatformLayerID);

        if (rayHit.collider == null)
        {
            SetLanded(false, null);
        }
        else
        {
            SetLanded(true, rayHit.collider);
        }
    }

    void AddKnockbackSpeed(Vector2 kSpeed)
    {
        _knockBackSpeed += kSpeed;
    }

    public void SetKnockBackSpeed(Vector2 kSpeed)
    {
        _knockBackSpeed = kSpeed;
    }

    public void AddKnockbackDistance(Vector2 kDistance)
    {
        // Both branches convert with v² = 2·a·d, a being knockBackReductionSpeed, so the speed
        // fades to zero after roughly that distance.
        if(knockBackSpeed == Vector2.zero)
        {
            SetKnockBackSpeed(KnockbackDistanceToSpeed(kDistance));
        }
        else
        {
            // Remaining and added distances sum as vectors: speed (10,0) leaves about (1.667,0),
            // adding (0,2) gives magnitude about 2.60 and a new speed near 12.5 along that sum.
            var remainingDistance = KnockbackSpeedToDistance(_knockBackSpeed);
            SetKnockBackSpeed(KnockbackDistanceToSpeed(remainingDistance + kDistance));
        }
        
    }

    void FadeKnockBack()
    {
        // Magnitude drops by knockBackReductionSpeed per second, 0.5 per frame at 30 and 1/60, and
        // stops at zero without overshooting.
        _knockBackSpeed = Vector2.MoveTowards(knockBackSpeed, Vector2.zero, knockBackReductionSpeed * BoltNetwork.frameDeltaTime);
    }

    Vector2 KnockbackSpeedToDistance(Vector2 kSpeed)
    {
        // Speed sqrt(180), about 13.42, at a deceleration of 30 gives a distance of 180 / 60 = 3;
        // KnockbackDistanceToSpeed inverts it, and a zero vector stays zero.
        return kSpeed.normalized * (Mathf.Pow(kSpeed.magnitude, 2) / (2 * knockBackReductionSpeed));
    }

    Vector2 KnockbackDistanceToSpeed(Vector2 deltaMovement)
    {
        return deltaMovement.normalized * Mathf.Sqrt(2 * knockBackReductionSpeed * deltaMovement.magnitude);
    }

    Collider2D[] GetIgnoredOneWayPlatforms()
    {
        return Physics2D.OverlapBoxAll(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y + toleranceWidht), boxesSize[1], 0, oneWayPlatformCollisionMask);
    }

    void SetToLayer(Collider2D[] colliders, int layerID)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].gameObject.layer = layerID;
        }
    }

    public bool IsAbleToJump()
    {
        return isLanded;
    }

    #region Collisions

    public void SetLanded(bool landed, Collider2D landCollider)
    {
        _isLanded = landed;
        _landedCollider = landCollider;
    }

    void CheckCollisionsChangesX()
    {
        // Exit is raised with the current speed and the previous hit, then Enter for the new
        // collider; Stay fires only when the same collider is hit again.
        if (lastCollX.raycastHit.collider != collX.raycastHit.collider)
        {
            if (lastCollX.raycastHit.collider != null)
            {
                // With callCollisions on, each delegate that can fire must be assigned, since they
                // are invoked directly.
                OnHorizontalCollisionExit(new Coll2D(collX.speed, lastCollX.raycastHit));
            }

            if (collX.raycastHit.collider != null)
            {
                OnHorizontalCollisionEnter(new Coll2D(collX));
            }
        }
        else if (lastCollX.raycastHit.collider != null)
        {
            OnHorizontalCollisionStay(new Coll2D(collX));
        }

        lastCollX = new Coll2D(collX);
    }

    public void CheckCollisionsChangesY()
    {
        if (lastCollY.raycastHit.collider != collY.raycastHit.collider)
        {
            if (lastCollY.raycastHit.collider != null)
            {
                OnVerticalCollisionExit(new Coll2D(collY.speed, lastCollY.raycastHit));
            }

            if (collY.raycastHit.collider != null)
            {
                OnVerticalCollisionEnter(new Coll2D(collY));
            }
        }
        else if (lastCollY.raycastHit.collider != null)
        {
            OnVerticalCollisionStay(new Coll2D(collY));
        }

        lastCollY = new Coll2D(collY);
    }

    #endregion

}
