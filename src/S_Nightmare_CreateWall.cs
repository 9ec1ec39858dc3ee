/*
 * A hold-and-drag skill that places a wall either vertically or horizontally at the drag's start
 * point. While dragging, two arrows drawn from the start point in opposite directions preview the
 * orientation. On finish the drag is snapped to up or right, and that direction is sent through
 * CreateProjectileTargetDirection. When the projectile message is received, a wall prefab is
 * spawned at the origin, rotated 0 or 90 degrees by the same rule, and SetProjectile gives it the
 * cast's latency, owner and unique ID.
 */
using UnityEngine;

public class S_Nightmare_CreateWall : SkillHoldAndDrag
{
    public GameObject nightmareWallPrefab;
    public GameObject directionArrowPrefab;

    [System.NonSerialized]
    public C_Nightmare nightmare;

    public bool card_LowerWallStartTime;
    public bool card_WallAppliesRoot;

    private SkillArrowIndicator oppositeDragArrow;

    public override void Configure()
    {
        base.Configure();
        isAttackAbility = false;
        cooldownTime = 15f;
        skillCastDurationFrames = 25;
        canWalkAndCast = false;
        applyCooldownAtStartCast = true;

        skillName = Localization.nightmare.s2Name;
        skillDescription = Localization.nightmare.s2Description;
    }

    public override void Start()
    {
        base.Start();

        // With the card, the 25-frame cast set in Configure drops to 5 frames.
        if (card_LowerWallStartTime)
        {
            skillCastDurationFrames = 5;
        }
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
        nightmare = characterBase as C_Nightmare;
    }

    protected override void DragSetDirectionArrow()
    {
        Vector2 dragVector = endMousePosition - startPosition;

        // Below minMouseDistanceThreshold no orientation is shown. Any existing arrows are hidden
        // instead of destroyed, so they can be reused.
        if (dragVector.magnitude > minMouseDistanceThreshold)
        {
            if (dragArrow == null)
            {
                // Both arrows are created together, so oppositeDragArrow is non-null exactly when
                // dragArrow is.
                dragArrow = SkillArrowIndicator.CreateIndicator(maxDragLength, dragArrowWidth);
                // The two arrows are made together, so oppositeDragArrow exists exactly when
                // dragArrow does.
                oppositeDragArrow = SkillArrowIndicator.CreateIndicator(maxDragLength, dragArrowWidth);
            }
            else
            {
                dragArrow.Hide(false);
                oppositeDragArrow.Hide(false);
            }
            
            dragArrow.transform.position = startPosition;

            // A mostly vertical drag such as (1, 4) gives 0 degrees. A mostly horizontal drag, or
            // a tie such as (3, 3), gives 90 degrees.
            dragArrow.transform.eulerAngles = new Vector3(0, 0,  Mathf.Abs(dragVector.x) < Mathf.Abs(dragVector.y) ? 0 : 90);

            oppositeDragArrow.transform.position = dragArrow.transform.position;
            oppositeDragArrow.transform.eulerAngles = new Vector3(0, 0, dragArrow.transform.eulerAngles.z);
            // Negating the x and y scale turns the second arrow 180 degrees, so together the pair
            // spans both directions from the start point.
            oppositeDragArrow.transform.localScale = new Vector3(-dragArrow.transform.localScale.x, -dragArrow.transform.localScale.y, 1);
        }
        else if (dragArrow != null)
        {
            dragArrow.Hide(true);
            oppositeDragArrow.Hide(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The opposite arrow is created by this class, so it is destroyed here too.
        if (oppositeDragArrow != null)
        {
            Destroy(oppositeDragArrow.gameObject);
        }
    }

    protected override void DragStop()
    {
        base.DragStop();

        if (oppositeDragArrow != null)
        {
            oppositeDragArrow.Hide(true);
        }
    }

    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        characterBase.state.S3();
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);

        // The wall direction is snapped to an axis: up only when |y| is strictly larger than |x|,
        // otherwise right, so ties such as (2, 2) give right.
        Vector2 deltaPos = (Vector2)cmd.Input.SkillTargetPosition - startPosition;
        if (Mathf.Abs(deltaPos.y) > Mathf.Abs(deltaPos.x))
        {
            deltaPos = Vector2.up;
        }
        else
        {
            deltaPos = Vector2.right;
        }

        ShootProjectile(startPosition, deltaPos);
    }

    private void ShootProjectile(Vector2 start, Vector2 direction)
    {
        characterBase.CreateProjectileTargetDirection(start, direction, skillID);
    }

    public override void Received_CreateProjectileTargetPosition(Vector2 origin, Vector2 target, int uniqueID)
    {
        base.Received_CreateProjectileTargetPosition(origin, target, uniqueID);

        // Rotation rule, as for the arrows: |x| < |y| gives 0 degrees, otherwise 90.
        int angle = Mathf.Abs(target.x) < Mathf.Abs(target.y) ? 0 : 90;

        GameObject wallObj = Instantiate(nightmareWallPrefab, origin, Quaternion.Euler(new Vector3(0, 0, angle)));
        P_Nightmare_Wall projComp = wallObj.GetComponent<P_Nightmare_Wall>();

        projComp.SetProjectile(latencyAtStartCast, characterBase, uniqueID);
    }
}
