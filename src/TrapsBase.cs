using UnityEngine;

/// <summary>
/// Trap whose on/off state is replicated as trapState: -1 is off and any value of 0 or more counts
/// as on.
/// </summary>
public class TrapsBase : Bolt.EntityBehaviour<ITrapsBase>
{
	public int trapState
	{
		get { return state.trapState; }
	}

	/// <summary>
	/// Local mirror of the server flag, used to fire activate and deactivate callbacks only on
	/// actual transitions.
	/// </summary>
	protected bool _localIsActivated = false;
	public virtual bool isActivated
	{
		get { return _localIsActivated; }
	}

	protected virtual bool serverIsActivated
	{
		get { return state.trapState >= 0; }
	}



	//references
	protected CharacterBase _activator;

	protected virtual void Awake()
	{
		if(BoltNetwork.isServer && GameModeBase.singleton != null)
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

	public override void Attached()
	{
		base.Attached();

		//we subscribe to state's property trapState change event
		state.AddCallback("trapState", TrapStateChangedCallback);

		//we set our initial value
		if (BoltNetwork.isServer)
		{
			// Only the server sets the initial off value; clients receive it through replication.
			state.trapState = -1;
		}
	}


	public override void SimulateOwner()
	{
		base.SimulateOwner();
	}


	/// <summary>
	/// isActivated reads the local mirror, which updates when the state callback runs, not straight
	/// after this write.
	/// </summary>
	public virtual void ServerActivateTrap(CharacterBase activator)
    {
		//only activate if not already active
        if (!isActivated)
        {
			_activator = activator;
            state.trapState = 0;
        }
    }


	public virtual void ServerForceDesactivateTrap()
    {
		//only deactivate if already active
		if (isActivated)
		{
			state.trapState = -1;
		}
    }

    protected virtual void ServerRoundRestarted()
    {
        ServerForceDesactivateTrap();
    }

	//Local callbacks
	protected virtual void TrapActivated()
	{
		
	}

	protected virtual void TrapDesactivated()
	{

	}

    protected virtual void OnTrapStateChanged()
    {

    }

	/// <summary>
	/// Compares the local flag with the server value so a repeated state write does not fire the
	/// same callback twice.
	/// </summary>
	private void TrapStateChangedCallback()
	{
		if (_localIsActivated)
		{
			//if currently activated but the server is says its off
			if (!serverIsActivated)
			{
				_localIsActivated = false;
				TrapDesactivated();
			}
		}
		else
		{
			//if currently deactivated but the server is says its on
			if (serverIsActivated)
			{
				_localIsActivated = true;
				TrapActivated();
			}
		}

        // Called on every trapState change, including ones that do not flip the on/off state.
        OnTrapStateChanged();
    }
}
