/*
 * One player's row in the lobby list, bound to a PlayerManager through player. Configure parents
 * the row under the lobby list and hooks callbacks on the player's replicated playerStatus and
 * latency. It also places and colors the row by team or list order and shows the kick button only
 * on the host; OnDestroy removes the callbacks. Status changes update the name style and the local
 * ready button. On the host they also either check whether everyone is ready or cancel the
 * countdown. The row destroys itself once player reads null.
 */
using UnityEngine;
using UnityEngine.UI;
using Bolt;

public class LobbyPlayer : MonoBehaviour {
	
	public Text playerNameField;
	
	public Text latencyField;
	public Image lobbyPlayerImage;

	public Image talkingIcon;
	public Sprite[] talkingIcons;

	public Button kickPlayerButton;

	public Color myPlayerColorText;
	public Color team1Color;
	public Color team2Color;
	private Color defaultColor;

	[System.NonSerialized]
	public PlayerManager player;
	
	public void Configure () {
		
		transform.SetParent (Lobby.singleton.playerList);
		// Scale is reset after reparenting, because SetParent keeps the world transform by
		// default.
		transform.localScale = Vector3.one;
		// The prefab's own image color is kept as the free-for-all color that SetColor falls back
		// to.
		defaultColor = lobbyPlayerImage.color;
		player.state.AddCallback ("playerStatus", StatusChangedCallBack);
		player.state.AddCallback ("latency", SetLatency);
		SetLatency ();

		if (Lobby.singleton.lobbyManager != null && TeleportBrawlData.GameModesData.gameModesList[Lobby.singleton.lobbyManager.state.gameModeIdSelected].hasTeams) {
			InsertTeamList ();
		} else {
			InsertFFAList();
		}

		if (BoltNetwork.isServer){
			kickPlayerButton.gameObject.SetActive(true);
		}else{
			kickPlayerButton.gameObject.SetActive(false);
		}


		SetName ();
	}
	
	public void InsertFFAList () {
		SetColor ();
		transform.SetSiblingIndex (Manager.singleton.PlayerManagerList.IndexOf (player));
	}
	
	public void InsertTeamList () {
		int siblingIndexOffset = 0;
		// Adds up the sizes of all lower-numbered teams. A player at index 1 of team 1, after a
		// team 0 of three players, lands at sibling index 4.
		for (int i = 0; i < player.state.playerTeam; i++) {
			siblingIndexOffset += Manager.singleton.PlayerManagerList_Teams [i].Count;
		}
		transform.SetSiblingIndex (siblingIndexOffset + Manager.singleton.PlayerManagerList_Teams [player.state.playerTeam].IndexOf (player));
		SetColor ();
	}

	public void SetColor(){
		if (Lobby.singleton.lobbyManager != null && TeleportBrawlData.GameModesData.gameModesList[Lobby.singleton.lobbyManager.state.gameModeIdSelected].hasTeams) {
			if(player.state.playerTeam == 0){
				lobbyPlayerImage.color = team1Color;
			}else{
				lobbyPlayerImage.color = team2Color;
			}
		} else {
			lobbyPlayerImage.color = defaultColor;
		}
	}

	public void ConfigureMine () {
		if (BoltNetwork.isServer) {
			// When running on the host, this hides the kick button; the name is colored only if
			// player.isMine.
			kickPlayerButton.gameObject.SetActive(false);
		}
		
		if (player.isMine) {
			playerNameField.color = myPlayerColorText;
		}
	}
	
	void OnDestroy () {
		if (player != null && player.entity.isAttached) {
			player.state.RemoveCallback ("playerStatus", StatusChangedCallBack);
			player.state.RemoveCallback ("latency", SetLatency);
		}
	}
	
	void Update () {
		if (player == null) {
			Destroy (gameObject);
		}
	}
	
	public void KickPlayer () {
		if (BoltNetwork.isServer) {
			kickPlayerButton.gameObject.SetActive(false);
			SystemMessage message = SystemMessage.Create(GlobalTargets.Everyone);
			message.message = player.playerName + " Has Been Kicked";
			message.Send();
			DisconnectToken token = new DisconnectToken ();
			token.disconnectReasonID = (int)DisconnectToken.disconnectReason.kicked;
			// Everyone sees the kick notice before the player's connection is closed with the
			// kicked reason.
			player.playerConnection.Disconnect (token);
		}
	}
	
	public void SetName () {
		string name = player.playerName;
		if (name != string.Empty) {
			playerNameField.text = name;
		} else {
			playerNameField.text = PlayerManager.unnamedPlayer;
		}
	}

	public void SetLatency () {
		int ping = player.state.latency;
		// The lantecyIsHost value shows "Host". Other values are green below 100, yellow below 250
		// and red otherwise, so a ping of 180 shows yellow.
		if (ping == PlayerManager.lantecyIsHost) {
			latencyField.color = Color.green;
			latencyField.text = "Host";
		} else {
			latencyField.text = ping.ToString ();
			if (ping < 100) {
				latencyField.color = Color.green;
			} else if (ping < 250) {
				latencyField.color = Color.yellow;
			} else {
				latencyField.color = Color.red;
			}
		}
	}
	
	#region Callbacks
	
	public void Ready () {
		// this != null uses Unity's destroyed-object check, so a status callback that arrives
		// after the row is destroyed does nothing.
		if (this != null) {
			playerNameField.fontStyle = FontStyle.BoldAndItalic;
			if (player.isMine) {
				Lobby.singleton.readyButtonText.text = "UNREADY";
			}
		}
	}

	public void Unready () {
		if (this != null) {
			playerNameField.fontStyle = FontStyle.Normal;
			if (player.isMine) {
				Lobby.singleton.readyButtonText.text = "READY";
			}
		}
	}

	public void StatusChangedCallBack () {
		// On the host, a ready status may start the countdown, and any other status cancels it
		// through PlayerUnready.
		if (player.state.playerStatus == (int)PlayerManager.status.ready) {
			Ready ();
			if (BoltNetwork.isServer) {
				Lobby.singleton.lobbyManager.CheckIfEveryPlayerIsReady ();
			}
		} else {
			Unready ();
			if (BoltNetwork.isServer) {
				Lobby.singleton.lobbyManager.PlayerUnready ();
			}
		}
	}
	#endregion
}
