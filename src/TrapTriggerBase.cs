/*
 * Fires a linked trap when a living, touchable character overlaps the trigger on the server, then
 * locks the trigger for a cooldown. The replicated hasBeenUsed flag carries this state: the server
 * sets it on activation and clears it after cooldownTime or when a new round starts. Every peer
 * reacts to the flag through the state callback with an animation, a sound and a cooldown fill
 * image. Clients compute their own cooldown end when they see the flag set, so the fill runs on
 * each peer.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrapTriggerBase : Bolt.EntityBehaviour<ITrapTriggerBase>
{
	[System.NonSerialized]
	public SpriteRenderer mySR;
	[System.NonSerialized]
	public Animator myAnim;
	[System.NonSerialized]
	public AudioSource audioSource;
	[System.NonSerialized]
	public BoxCollider2D triggerActivatorCollider;

	public bool hasBeenUsed
    {
		get
        {
			return state.hasBeenUsed;
		}
	}


	public TrapsBase targetTrap;
    protected CharacterBase _activator;
    /// <summary>
    /// Seconds the trigger stays used. It is also the divisor for the fill amount, so it must not
    /// be 0.
    /// </summary>
    public float cooldownTime = 35.0f;
    public Image remainingTimeUI;
    /// <summary>
    /// Server time at which the cooldown ends. It is 0 until first use, which makes the fill full,
    /// but the image stays hidden until then.
    /// </summary>
    [System.NonSerialized]
    float cooldownEndTime;

    protected virtual void Awake()
	{
        remainingTimeUI.enabled = false;
        triggerActivatorCollider = GetComponent<BoxCollider2D>();
		mySR = GetComponent<SpriteRenderer>();
		audioSource = GetComponent<AudioSource>();
		myAnim = GetComponent<Animator>();

		// Only the server listens for new rounds; OnDestroy removes the handler under the same
		// condition.
		if (BoltNetwork.isServer && GameModeBase.singleton != null)
		{
			GameModeBase.singleton.onNewRound += ServerRoundRestarted;
		}
	}

	protected virtual void OnDestroy()
	{
		if (BoltNetwork.isServer && GameModeBase.singleton != null)
		{
			GameModeBase.singleton.onNewRound -= ServerRoundRestarted;
		}
	}

	// Use this for initialization
	public override void Attached()
	{
		//we subscribe to state's property HasBeenUsed change event
		state.AddCallback("hasBeenUsed", HasBeenUsedChanged);
	}


	/// <summary>
	/// While the trigger is unused, the server checks for activation. Once it is used, the flag is
	/// cleared when server time passes cooldownEndTime.
	/// </summary>
	public override void SimulateOwner()
	{
		if (!hasBeenUsed && BoltNetwork.isServer)
		{
            CheckActivation();
		}
        else if ( hasBeenUsed && BoltNetwork.serverTime >= cooldownEndTime) //are we in the cooldown period
        {
            //yes we are, is it over?
            
            state.hasBeenUsed = false; //stops cooldown
        }
    }

    void CheckActivation()
    {
        foreach (CharacterBase activator in Manager.singleton.AliveCharacters)
        {
            if (!activator.isUntouchable && AuxiliarMethods.OverlapedBoxesColliders2D(activator.characterCollider, triggerActivatorCollider))
            {
                ServerTriggerActivated(activator);
                // Stops at the first qualifying character so that the trap gets a single
                // activator.
                break;
            }
        }
    }

    protected virtual void ServerTriggerActivated(CharacterBase activator)
	{
		// Setting the flag drives the callbacks on every peer; after that the trap fires and the
		// cooldown end is recorded.
		state.hasBeenUsed = true;
        _activator = activator;
		targetTrap.ServerActivateTrap(activator);
        cooldownEndTime = BoltNetwork.serverTime + cooldownTime;
    }

	protected virtual void ServerRoundRestarted()
	{
		state.hasBeenUsed = false;
	}

    protected virtual void TriggerActivated()
    {
        myAnim.SetTrigger("Used");
        remainingTimeUI.enabled = true;
        audioSource.Play();

		//force client cooldown in this trigger
		if(!BoltNetwork.isServer)
		{
			// The server has already set its own end time in ServerTriggerActivated.
			cooldownEndTime = BoltNetwork.serverTime + cooldownTime;
		}
    }


    protected virtual void TriggerRefreshed()
    {
        myAnim.SetTrigger("Refreshed");
        remainingTimeUI.enabled = false;
    }

    void HasBeenUsedChanged()
    {
        if(hasBeenUsed)
        { 
            TriggerActivated();
        }
        else
        {
            TriggerRefreshed();
        }
    }

    //TimeCounter Trigger
    protected virtual void Update()
    {
        if (entity.isAttached)
        {
            setRemainingRespawnTime(cooldownEndTime - BoltNetwork.serverTime);
        }
    }

    private void setRemainingRespawnTime(float counter)
    {
        // After the cooldown has ended, the fill is clamped at full.
        if (counter < 0)
        {
            counter = 0;
        }

        // The fill grows from 0 to 1 over the cooldown: with 35 seconds and 7 left, it is 1 - 7/35
        // = 0.8.
        remainingTimeUI.fillAmount = 1 - counter / cooldownTime;
    }
}
