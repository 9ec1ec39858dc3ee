/*
 * Holds the timing and removal lifecycle shared by buffs. InitiateBuff stores owner, target and
 * ID, then calls EffectAttached and ApplyEffect. FixedUpdate adds up elapsed time, and when the
 * buff may expire on this peer it calls DurationEnd, which leads to DetachBuff. On the server, a
 * buff that can't be removed locally is removed through a RemoveBuffEvent sent to everyone. Other
 * paths go straight to Received_CallToDetach, which removes the effect, drops the buff from the
 * target's list, reapplies the remaining buffs and destroys this component.
 */
using UnityEngine;
using System;

public class BuffBase : MonoBehaviour
{
    [NonSerialized]
    public bool positiveEffect;
    [NonSerialized]
    public bool canBeRemovedLocally;
    [NonSerialized]
    public bool selfApliableLocal;
    [NonSerialized]
    public float duration;
    [NonSerialized]
    public int buffUniqueID;
    [NonSerialized]
    public float elapsedTime;
    [NonSerialized]
    public CharacterBase buffOwner;
    [NonSerialized]
    public CharacterBase buffTarget;
    [NonSerialized]
    public int removeReason;
    [NonSerialized]
    public GameObject status;

    #region Local buff ID
    /// <summary>
    /// A buffUniqueID equal to this lets FixedUpdate expire the buff on any peer, not only on the
    /// server.
    /// </summary>
    [NonSerialized]
    public const int localBuffID = -100;
    #endregion

	//Attach buff and ply effect
	//Stop Buff:
	//Stop effect, remove buff and detach effect

	protected virtual void FixedUpdate()
    {
        // Host/offline local buff
        elapsedTime += Time.fixedDeltaTime;

        if (BoltNetwork.isServer || canBeRemovedLocally || buffUniqueID == localBuffID)
        {
            // A duration of 0 means no timed end. Zeroing it before DurationEnd stops the end from
            // firing again on later steps.
            if (duration != 0 && elapsedTime > duration)
            {
                duration = 0;
                DurationEnd();
            }        
        }
    }

    /// <summary>
    /// Stored as int: durationOver is 0 and forced is 1.
    /// </summary>
    private enum removeReasonID
    {
        durationOver,
        forced
    }

	protected virtual void Update()
    {
        // Subclasses put per-frame logic in V_Update.
        V_Update ();
    }

    protected virtual void DurationEnd()
    {
        DetachBuff();
    }

    public virtual void EffectAttached()
    {
    }

    public virtual void EffectDetached()
    {
        
    }

    public virtual void EffectDetachedForced()
    {
        EffectDetached(); 
    }

    public virtual void ApplyEffect()
    {
    }

    public virtual void RemoveEffect()
    {
    }

    public virtual void InitiateBuff(CharacterBase owner, CharacterBase target, int uniqueID)
    {
        buffOwner = owner;
        buffUniqueID = uniqueID;
        buffTarget = target;

        EffectAttached();
        ApplyEffect();
    }

    public virtual void DetachBuff()
    {
        DetachBuff( (int)removeReasonID.durationOver);
    }

    public virtual void DetachBuff(int removeReasonID)
    {
        //Avoid stopping the effect due to lag gap
        if (BoltNetwork.isServer)
        {
            // This path does no removal here; the buff stays until the sent event is handled.
            if (!canBeRemovedLocally)
            {
                RemoveBuffEvent removeBuffEvent = RemoveBuffEvent.Create(Bolt.GlobalTargets.Everyone);
                removeBuffEvent.buffTarget = buffTarget.entity;
                removeBuffEvent.buffUniqueID = buffUniqueID;
                removeBuffEvent.buffRemoveReason = removeReasonID;
                removeBuffEvent.Send();
            }
            else
            {
                Received_CallToDetach(removeReasonID);
            }
        }
        else
        {
            Received_CallToDetach(removeReasonID);
        }
    }

    public virtual void Received_CallToDetach(int reason)
    {
        removeReason = reason;
        // The effect is removed first, so ReapplyBuffs builds the target's state only from the
        // buffs left in its list.
        RemoveEffect();
        buffTarget.buffList.Remove(this);
        buffTarget.ReapplyBuffs();
        EffectDetached();
        Destroy(this);
    }

    public virtual void ForcedDetach()
    {
        // Unlike Received_CallToDetach, this leaves buffList untouched and does not reapply the
        // other buffs.
        RemoveEffect();
        EffectDetachedForced();
        Destroy(this);
    }

    public virtual void V_Update(){ }

}
