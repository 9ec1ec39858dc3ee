/*
 * Base component for moving background objects: SetEntity stores the owning space, and the virtual
 * Awake, SetInitialState, ResetState and Update hooks do nothing here.
 */
using UnityEngine;

public class BackgroundEntity : MonoBehaviour 
{
    /// <summary>
    /// The space this entity moves in; SetEntity must set it before any placement or Update reads
    /// its bounds.
    /// </summary>
    protected BackgroungEntitySpace entitySpace;

    protected virtual void Awake()
    {
    }

    public virtual void SetEntity(BackgroungEntitySpace eSpace)
    {
        this.entitySpace = eSpace;
    }

    public virtual void SetInitialState()
    {
    }

    public virtual void ResetState()
    {
    }

    protected virtual void Update()
    {
    }
}
