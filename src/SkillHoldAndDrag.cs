/*
 * Hold-and-drag aiming: the first button press records the mouse world position as startPosition
 * and runs HoldAndDirection while the button stays held, tracking an end point and drawing an
 * arrow. On a release far enough from the start, it sets activateSkill and calls
 * SkillButtonPressed again; this time the call reaches DragActivateSkill and the base request. The
 * start goes into the first command's input and the end into later ones. SkillStartCast and
 * ProcessSkillFrame read both back from commands.
 */
using System.Collections;
using UnityEngine;

public abstract class SkillHoldAndDrag : SkillBase
{
    [System.NonSerialized]
    public float maxDragLength = 2f;

    [System.NonSerialized]
    public float minMouseDistanceThreshold = 1f;

    [System.NonSerialized]
    public float dragArrowWidth = 0.8f;

    protected bool activateSkill = false;
    protected Vector2 startPosition;
    protected Vector2 endPosition;
    protected Vector2 endMousePosition;
    protected SkillArrowIndicator dragArrow = null;

    public override void Configure()
    {
        base.Configure();
        skillType = SkillType.targetPosition;
        skillCastType = SkillCastType.hold;
    }

    public override void PollSkillInitialization()
    {
        if (activateSkill)
        {
            activateSkill = false;
            DragActivateSkill();
            base.PollSkillInitialization();
        }
        else
        {
            startPosition = GetMouseWorldPosition();
            endPosition = startPosition;

            // The drag is refused at a disallowed start or inside the spawn area.
            if (!DragAttackPositionAllowed(startPosition) || characterBase.isInsideSpawnArea)
            {
                return;
            }
            DynamicCamera.singleton.LockMouseOffset(Input.mousePosition);
            StartCoroutine(HoldAndDirection());
        }
    }

    private IEnumerator HoldAndDirection()
    {
        DragStart();

        while (GameInputManager.GetButton(GetSkillInputButton()))
        {
            // Losing control, or any skill starting to cast, ends the drag without activation.
            if(!characterBase.entity.hasControl || characterBase.skillBeingCast != null)
            {
                //something happened, probably you died
                DragStop();
                yield break;
            }

            endMousePosition = GetMouseWorldPosition();
            // The end point always lies maxDragLength from the start in the mouse's direction:
            // start (0,0) with the mouse at (5,0) or (1.5,0) and length 2 both give (2,0).
            endPosition = startPosition + ((endMousePosition - startPosition).normalized * maxDragLength);

            DragSetDirectionArrow();
            yield return null;
        }

        if (characterBase.entity.hasControl && DragAttackPositionAllowed(endPosition) && !characterBase.isInsideSpawnArea)
        {
            // The threshold compares the raw mouse distance, not the clamped end point, so with
            // threshold 1 a release 0.8 away does not activate.
            if ((endMousePosition - startPosition).magnitude > minMouseDistanceThreshold)
            {
                activateSkill = true;
                SkillButtonPressed();
            }
        }

        DragStop();
    }


    //Drag Methods


    protected virtual void DragStart()
    {
        // Cancels a returnCameraSpeed still pending from an earlier DragStop so it cannot fire
        // mid-drag.
        CancelInvoke();
        DynamicCamera.singleton.LockMouseOffset(Input.mousePosition);
        DynamicCamera.singleton.runTimeSpeedVariationChange(5f);
    }

    protected virtual void DragStop()
    {
        if (dragArrow != null)
        {
            dragArrow.Hide(true);
        }
        // Camera speed is restored one second later unless a new drag cancels it first.
        Invoke("returnCameraSpeed", 1f);
        if (DynamicCamera.singleton != null)
        {
            DynamicCamera.singleton.UnlockMouseOffset();
        }
    }

    protected virtual void DragActivateSkill()
    {

    }

    protected virtual void DragSetDirectionArrow()
    {
        if ((endMousePosition - startPosition).magnitude > minMouseDistanceThreshold)
        {
            if (dragArrow == null)
            {
                dragArrow = SkillArrowIndicator.CreateIndicator(maxDragLength, dragArrowWidth);
            }
            else
            {
                dragArrow.Hide(false);
            }
            dragArrow.SetArrow(startPosition, AuxiliarMethods.AngleBetweenPointsDegrees(startPosition, endPosition));
        }
        else if (dragArrow != null)
        {
            dragArrow.Hide(true);
        }
    }

    protected virtual bool DragAttackPositionAllowed(Vector2 pos)
    {
        return true;
    }

    public void returnCameraSpeed()
    {
        DynamicCamera.singleton.runTimeSpeedVariationChange(35f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        DragStop();
        if (dragArrow != null)
        {
            Destroy(dragArrow.gameObject);
        }
        // For the local owner, the delayed restore is cancelled and run at once, since this
        // component is going away.
        if (characterBase.isMine && DynamicCamera.singleton != null)
        {
            CancelInvoke();
            returnCameraSpeed();
        }
    }

    public override void PollSkillInputStart(ICharacterCommandsInput input)
    {
        base.PollSkillInputStart(input);
        input.SkillTargetPosition = startPosition;
    }
    public override void PollSkillInputDuration(ICharacterCommandsInput input)
    {
        base.PollSkillInputDuration(input);
        input.SkillTargetPosition = endPosition;
    }
    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);
        startPosition = cmd.Input.SkillTargetPosition;
    }
    protected override void ProcessSkillFrame(CharacterCommands cmd)
    {
        // Commands marked finishedSkillCast keep the previous endPosition.
        if (cmd.Input.SkillInputType != (int)SkillCancelType.finishedSkillCast)
        {
            endPosition = cmd.Input.SkillTargetPosition;
        }
        base.ProcessSkillFrame(cmd);
    }
}
