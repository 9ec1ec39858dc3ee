/*
 * Represents one networked player on a Bolt entity: name, ID, team, latency, loading status,
 * character selection and voice state. The server writes entity state directly, while clients
 * route the same requests to the server as reliable events. Attached registers the player with
 * Manager and its lobby or scoreboard UI and hooks state callbacks. ControlGained records the
 * local player in the static my, and OnDestroy undoes the registrations. The talking channel is
 * kept in state (-1 none, 0 global, 1 team) and set every tick from the controller's input.
 */
using System.Collections;
using System.Collections.Generic;
using UdpKit;
using Bolt;
using UnityEngine;
using Dissonance.Integrations.BoltDissonance;
using Dissonance;

public class PlayerManager : EntityBehaviour<IPlayerManager> {

	/// <summary>
	/// Set in ControlGained to the player this machine controls; null until then.
	/// </summary>
	public static PlayerManager my;
	/// <summary>
	/// Latency value marking the host's own player, whose connection is null.
	/// </summary>
	public const int lantecyIsHost = -1;

	public const string unnamedPlayer = "UnnamedPlayer";
	[System.NonSerialized] public string playerName;

	public enum status : short {
		unready, ready,
		readyLocked,

		disconnected,
		finishedLoading,

	}

	[System.NonSerialized] public BoltConnection playerConnection;

	[System.NonSerialized] public LobbyPlayer lobbyPlayer;
	[System.NonSerialized] public ScoreboardPlayer scoreboardPlayer;
	[System.NonSerialized] public CharacterBase playerCharacter;

	[System.NonSerialized] public int spawnPointID;
	private int _playerTeam;
	private int _playerID;
	private bool _isAI;

	public CharacterSelectionToken characterSelectionToken { get { return (CharacterSelectionToken)state.characterSelectionToken; } }
	public int tempCharacterSelection { get { return state.tempCharacterSelection; } }
	public int playerTeam { get { return _playerTeam; } }
	public int playerID { get { return _playerID; } }
	public bool isAI { get { return _isAI; } }

	public bool selectingCharacter;

	[System.NonSerialized] public BoltPeer dissonancePeer;

	GameObject voipPlayerElement;


	public bool isMine 
	{
		get 
		{
			return entity.hasControl;
		}
	}


	public override void Attached() 
	{
		Debug.LogWarning("Player Attached");

		// Only the server initializes these values; -1 means not talking and no temporary
		// selection.
		if (BoltNetwork.isServer) 
		{
			state.talkingChannel = -1;
			state.tempCharacterSelection = -1;
		}

		var attachToken = (PlayerManagerAttachToken)entity.attachToken;
		playerName = attachToken.playerName;
		_playerID = attachToken.playerID;
		_isAI = attachToken.isAI;

		// In the lobby, team assignment runs before InsertPlayerManager is called for this player.
		if (Manager.singleton.inLobby && BoltNetwork.isServer) 
		{ 
			AssignTeam();
		} 

		Manager.singleton.InsertPlayerManager(this);
		Debug.LogWarning("Player Manager ID = " + _playerID);
		transform.SetParent (Manager.singleton.transform);

		_playerTeam = state.playerTeam;
		if (Manager.singleton.inLobby) 
		{
			_playerTeam = state.playerTeam;

			CreateLobbyPlayer ();
		}

		state.AddCallback("playerTeam", OnTeamChanged);
		state.AddCallback("playerStatus", OnPlayerStatusChanged);

		VoipInitialization();

        if (GameHUD.singleton != null && scoreboardPlayer == null)
        {
            GameHUD.singleton.AddPlayerToScoreboard(this);
        }
    }

	public override void ControlGained () 
	{
		my = this;

		// CreateLobbyPlayer also calls ConfigureMine when my is already set, so the local entry
		// gets configured whichever happens first, gaining control or creating the lobby player.
		if (Lobby.singleton != null) 
		{
			lobbyPlayer.ConfigureMine ();
            Manager.singleton.LobbyLoaded();
        }

		// When joining mid-game, the player reports finishedLoading at once and starts spectating.
		if (Manager.singleton.gameInProgress) 
		{
			SetPlayerState (status.finishedLoading);
		}

		VoipTeamChanged();

        if (Manager.singleton.gameInProgress && SpectatorController.singleton != null)
        {
            SpectatorController.singleton.ActivateSpectator(null);
        }
	}

	public void CreateLobbyPlayer () 
	{
		lobbyPlayer = (Instantiate (Lobby.singleton.lobbyPlayerPrefab)).GetComponent<LobbyPlayer>();
		lobbyPlayer.player = this;
		lobbyPlayer.Configure ();

		if (my == this) 
		{
			lobbyPlayer.ConfigureMine ();
		}
	}

	public void SetConnection (BoltConnection conn) 
	{
		playerConnection = conn;

		// On the server, a null connection means the host's own player, stored as latency -1 for
		// isHost; remote players get their ping published every 4 seconds.
		if (BoltNetwork.isServer) 
		{
			if (playerConnection == null) 
			{
				state.latency = lantecyIsHost;
			} 
			else  
			{
				StartCoroutine (CoroutineSentLatency ());
			}
		}
	}

	void OnDestroy () 
	{
		if (Manager.singleton.PlayerManagerList.Contains(this)) 
		{
			Manager.singleton.PlayerManagerList.Remove(this);
		}

		for (int i = 0; i < Manager.singleton.PlayerManagerList_Teams.Length; i++) 
		{
			if (Manager.singleton.PlayerManagerList_Teams[i].Contains(this)) 
			{
				Manager.singleton.PlayerManagerList_Teams[i].Remove(this);
			}
		}

		if (BoltNetwork.isServer) 
		{
			if (playerCharacter != null)
			{
				playerCharacter.PlayerDisconnected ();
			}
		}

		if (lobbyPlayer != null) 
		{
			Destroy (lobbyPlayer.gameObject);
		}

		if (scoreboardPlayer != null) 
		{
			Destroy (scoreboardPlayer.gameObject);
		}

		VoipOnDestroyPlayer();
	}

	IEnumerator CoroutineSentLatency () 
	{
		while (true) 
		{
			// PingAliased is scaled by 1000 and truncated to int, e.g. 0.0857 becomes 85.
			state.latency = (int) (playerConnection.PingAliased * 1000f);
			yield return new WaitForSeconds (4f);
		}
	}

	public void SetPlayerState (status playerStatus) 
	{
		SetPlayerState ((int)playerStatus);
	}

	/// <summary>
	/// The server writes the status directly; a client sends it to the server as a reliable ordered
	/// event instead.
	/// </summary>
	public void SetPlayerState (int stateID) 
	{

		if (BoltNetwork.isServer) 
		{
			state.playerStatus = stateID;
		} 
		else 
		{
			SetPlayerStateEvent evnt = SetPlayerStateEvent.Create (GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
			evnt.state = stateID;
			evnt.Send ();
		}
	}

	/// <summary>
	/// Packs the loadout into a token; on the server the token overload writes it, while clients
	/// send it to the server.
	/// </summary>
	public void SetCharacterSelection (PlayerData.LoadoutData loadout) 
	{
		CharacterSelectionToken token = new CharacterSelectionToken();
		token.SetToken(loadout);

		if (BoltNetwork.isServer) 
		{
			SetCharacterSelection (token);
		} 
		else 
		{
			ChooseCharacterEvent evnt = ChooseCharacterEvent.Create (GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
			evnt.characterSelectionToken = token;
			evnt.Send ();
		}
	}

	public void SetCharacterSelection (CharacterSelectionToken token) 
	{

		if (BoltNetwork.isServer) 
		{
			state.characterSelectionToken = token;
            // A non-null selection also clears the temporary pick to -1 and notifies the game
            // mode; a null token only clears the selection.
            if (GameModeBase.singleton != null && token != null)
            {
                state.tempCharacterSelection = -1;
                GameModeBase.singleton.OnCharacterChangedServer(this);
            }
		} 
		else 
		{
			ChooseCharacterEvent evnt = ChooseCharacterEvent.Create (GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
			evnt.characterSelectionToken = token;
			evnt.Send ();
		}
	}

	public void SetTempCharacterSelection (int id) 
	{
		// Temporary picks apply only while no confirmed selection exists; otherwise the call does
		// nothing.
		if (characterSelectionToken == null) 
		{
			if (BoltNetwork.isServer) 
			{
				state.tempCharacterSelection = id;
			} 
			else 
			{
				ChangeTempCharacterSelectionID evnt = ChangeTempCharacterSelectionID.Create (GlobalTargets.OnlyServer);
				evnt.characterID = id;
				evnt.Send ();
			}
		}
	}

	void AssignTeam () 
	{
		Debug.LogWarning("Team 0 Count = " + Manager.singleton.PlayerManagerList_Teams[0].Count + "    Team 1 Count = " + Manager.singleton.PlayerManagerList_Teams[1].Count);
							 
		// Ties go to team 0: counts 2 and 2 give team 0, counts 3 and 2 give team 1.
		if(Manager.singleton.PlayerManagerList_Teams[0].Count <= Manager.singleton.PlayerManagerList_Teams[1].Count)
		{
			Debug.LogWarning("Player Setted team 0");
			state.playerTeam = 0;
		} 
		else 
		{
			Debug.LogWarning("Player Setted team 1");
			state.playerTeam = 1;
		}
	}

	public void RessetPlayer () 
	{
		state.score = 0;
		state.kills = 0;
		state.deaths = 0;

		state.characterSelectionToken = null;
		state.playerStatus = (int)PlayerManager.status.unready;
	}

	public void OnTeamChanged () 
	{
		// Team lists and the lobby layout update only when state differs from the cached team; the
		// scoreboard refresh below runs either way.
		if (_playerTeam != state.playerTeam) 
		{
			_playerTeam = state.playerTeam;

			VoipTeamChanged();

			for (int i = 0; i < Manager.singleton.PlayerManagerList_Teams.Length ; i++) 
			{
				if (Manager.singleton.PlayerManagerList_Teams[i].Contains(this)) 
				{
					Manager.singleton.PlayerManagerList_Teams[i].Remove(this);
				}
			}

			// Removing the player from every list first keeps it from staying in its old team
			// list.
			Manager.singleton.InsertToTeamList(this);

			if (Lobby.singleton != null) 
			{
				// The lobby entry moves to the team list or the free-for-all list, depending on
				// whether the lobby's selected game mode has teams.
				if (Lobby.singleton.lobbyManager != null && TeleportBrawlData.GameModesData.gameModesList[Lobby.singleton.lobbyManager.state.gameModeIdSelected].hasTeams) 
				{
					lobbyPlayer.InsertTeamList();
				}
				else 
				{
					lobbyPlayer.InsertFFAList();
				}
			}
		}

		if (GameHUD.singleton != null && scoreboardPlayer != null) 
		{
			GameHUD.singleton.UpdateScoreboardPlayerTeam(this);
		}

        // When the local player's team changes, every scoreboard entry is refreshed, not just this
        // one.
        if (isMine)
        {
            foreach (PlayerManager otherPlayer in Manager.singleton.PlayerManagerList)
            {
                if(otherPlayer.scoreboardPlayer != null)
                {
                    otherPlayer.scoreboardPlayer.UpdateTeam();
                }
            }
        }
	}

    public void OnPlayerStatusChanged () 
	{
		if (BoltNetwork.isServer) 
		{

		}
	}

	/// <summary>
	/// True only for the player whose latency was set to -1 in SetConnection.
	/// </summary>
	public bool isHost () 
	{
		if (state.latency == lantecyIsHost) 
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Self is always an ally; without teams nobody else is; otherwise allies share a team.
	/// GameModeBase.singleton must exist whenever the target is another player.
	/// </summary>
	public bool isAllyTo(PlayerManager targetToCheck)
	{
		if (targetToCheck == this)
		{
			return true;
		}

		if (!(GameModeBase.singleton.hasTeams))
		{
			return false;
		}

		if (targetToCheck.playerTeam == playerTeam)
		{
			return true;
		}

		return false;
	}

	public bool isAllyToMe () 
	{
		if (my == null)
		{
			return false;
		}

		return isAllyTo(my);
	}

	public int talkingChannel { get { return state.talkingChannel; } }

	void VoipInitialization() 
	{
		state.AddCallback("talkingChannel", OnTalkingChanged);
	}

	public override void SimulateController()
	{
		bool buttonTeamTalk = GameInputManager.GetButton(GameInputManager.controls.voipTeamChannel);
		bool buttonGlobalTalk = GameInputManager.GetButton(GameInputManager.controls.voipGlobalChannel);

		// Holding both talk buttons mutes; holding one talks on that channel only if allowed, and
		// otherwise mutes.
		if (buttonTeamTalk && buttonGlobalTalk)
		{
			SetNotTalking();
		}
		else if (buttonTeamTalk)
		{
			if (AbleToTeamTalk())
			{
				SetTalkingTeam();
			}
			else
			{
				SetNotTalking();
			}
		}
		else if (buttonGlobalTalk)
		{
			if (AbleToGlobalTalk())
			{
				SetTalkingGlobal();
			}
			else
			{
				SetNotTalking();
			}
		}
		else
		{
			SetNotTalking();
		}
	}

	/// <summary>
	/// Each talking setter writes the channel to state and enables at most one of the team and
	/// global broadcasts.
	/// </summary>
	void SetTalkingTeam()
	{
		state.talkingChannel = 1;

		BoltCommsNetwork.singleton.SetTeamBroadcastEnabled(true);
		BoltCommsNetwork.singleton.globalBroadcast.enabled = false;
	}

	void SetTalkingGlobal()
	{
		state.talkingChannel = 0;

		BoltCommsNetwork.singleton.SetTeamBroadcastEnabled(false);
		BoltCommsNetwork.singleton.globalBroadcast.enabled = true;
	}

	void SetNotTalking()
	{
		state.talkingChannel = -1;

		BoltCommsNetwork.singleton.SetTeamBroadcastEnabled(false);
		BoltCommsNetwork.singleton.globalBroadcast.enabled = false;
	}

	void SendTalkingEvent()
	{
		IsTalkingEvent evnt = IsTalkingEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
		evnt.isTalking = state.talkingChannel;
		evnt.Send();
	}

	void OnTalkingChanged()
	{
		// So it is only performed once
		if (!BoltNetwork.isServer && entity.hasControl)
		{
			// A controlling client forwards its channel to the server as a reliable ordered event.
			SendTalkingEvent();
		}
		
		bool talking = IsTalkingToMe();

		// In the lobby the talking icon sprite is swapped; in game, a HUD list element is created
		// when talking starts and destroyed when it stops.
		if(lobbyPlayer != null)
		{
			if(talking)
			{
				lobbyPlayer.talkingIcon.sprite = lobbyPlayer.talkingIcons[1];
			}
			else
			{
				lobbyPlayer.talkingIcon.sprite = lobbyPlayer.talkingIcons[0];
			}
		}
		else if (GameHUD.singleton != null)
		{
			if (talking == true)
			{
				if (voipPlayerElement == null)
				{
					voipPlayerElement = GameHUD.singleton.CreateVoipListElement(this, TalkingIndicatorColor());
				}		
			}
			else
			{
				if (voipPlayerElement != null)
				{
					Destroy(voipPlayerElement);
				}	
			}
		}
	}

	public void VoipTeamChanged()
	{
		if (isMine)
		{
			// The Dissonance tokens t0 and t1 are swapped so the local player holds only its own
			// team's token; without teams both are removed.
			if (Manager.singleton.hasTeams)
			{
				if (state.playerTeam == 1)
				{
					BoltCommsNetwork.singleton.Comms.AddToken("t1");
					BoltCommsNetwork.singleton.Comms.RemoveToken("t0");
				}
				else
				{
					BoltCommsNetwork.singleton.Comms.AddToken("t0");
					BoltCommsNetwork.singleton.Comms.RemoveToken("t1");
				}
			}
			else
			{
				BoltCommsNetwork.singleton.Comms.RemoveToken("t0");
				BoltCommsNetwork.singleton.Comms.RemoveToken("t1");
			}
		}
	}

	public bool IsTalkingToMe()
	{
		// Global talk always reaches the listener; team talk reaches it only when the local player
		// is on the same team.
		return (talkingChannel == 0 || (talkingChannel == 1 && my != null && my.state.playerTeam == state.playerTeam));
	}

	public bool AbleToTeamTalk()
	{
		// Input is free when the lobby chat exists and is closed, or when the game HUD allows
		// talking; team talk also needs a mode with teams, in the lobby or the match.
		bool ableToTalk = LobbyChatManager.singleton != null && !LobbyChatManager.singleton.isChatActive();
		ableToTalk = ableToTalk || (GameHUD.singleton != null && GameHUD.singleton.AbleToTalk());

		ableToTalk = ableToTalk
			&& ((Lobby.singleton != null && Lobby.singleton.lobbyManager != null && 
			Lobby.singleton.lobbyManager.CurrentGameMode().hasTeams) || (GameModeBase.singleton != null && GameModeBase.singleton.hasTeams));

		return ableToTalk;
	}

	public bool AbleToGlobalTalk()
	{
		// Same input check as team talk, but it only requires a lobby manager or a running game
		// mode.
		bool ableToTalk = LobbyChatManager.singleton != null && !LobbyChatManager.singleton.isChatActive();
		ableToTalk = ableToTalk || (GameHUD.singleton != null && GameHUD.singleton.AbleToTalk());

		ableToTalk = ableToTalk
			&& ((Lobby.singleton != null && Lobby.singleton.lobbyManager != null) || 
				(GameModeBase.singleton != null));

		return ableToTalk;
	}

	public Color TalkingIndicatorColor()
	{
		// Black marks global talk; any other channel, including team, gets green.
		if (talkingChannel == 0)
		{
			return Color.black;
		}

		return Color.green;
	}

	void VoipOnDestroyPlayer()
	{
	}
}
