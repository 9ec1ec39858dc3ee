/*
 * Drives the pre-game lobby UI over Bolt networking. The instance registers itself as singleton,
 * and LobbyManager assigns lobbyManager when it attaches; that object's replicated state holds the
 * selected game mode and map ids. Only the host can use the dropdowns, and it writes their values
 * into that state, while clients just rebuild the map list. Player rows under playerList are
 * ordered by list position or grouped by team. Ready, Quit and ChangeTeam act on the local
 * PlayerManager or on Bolt connections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bolt;
using TeleportBrawlData;

public class Lobby : MonoBehaviour {
	public static Lobby singleton;
	
	#region Fields
	[Header("Fields")]
	public Dropdown mapsDropdown;
	public Dropdown gameModeDropdown;
	public Transform playerList;
	public Text readyButtonText;
	public GameObject changeTeamButton;

	#endregion
	
	#region Prefabs
	[Header("Prefabs")]
	public GameObject lobbyPlayerPrefab;
	#endregion
	
	#region Texts
	[Header("Texts")]
	public Text readyText;
	public Text quitText;
	
	public Text gameModeText;
	public Text mapText;
	#endregion
	
	[System.NonSerialized]
	public LobbyManager lobbyManager;
	
	/// <summary>
	/// The static singleton is set at construction, so other components can reach the lobby from
	/// the moment it exists.
	/// </summary>
	public Lobby(){
		singleton = this;
	}
	


	#region Localization
	private void Awake(){
		SetLocalization();
	}

	private void SetLocalization(){
		readyText.text = Localization.menus.ready;
		quitText.text = Localization.menus.quit;
		
		gameModeText.text = Localization.menus.gameMode;
		mapText.text = Localization.menus.map;
	}
	#endregion

	private void Start(){
		changeTeamButton.SetActive(false);
		// Only the host creates its own PlayerManager here, and only if none exists yet.
		if (PlayerManager.my == null && BoltNetwork.isServer) {
			Manager.CreatePlayerManagerForHost ();
		}
		
		SetGameModesOptions ();
	}

	public void Ready(){
		//ready or unready.
		if (PlayerManager.my != null) {
			// Toggles the status: a ready player becomes unready, and any other status becomes
			// ready.
			if(PlayerManager.my.state.playerStatus == (int)PlayerManager.status.ready){
                PlayerManager.my.SetPlayerState(PlayerManager.status.unready);
			}else{
                PlayerManager.my.SetPlayerState(PlayerManager.status.ready);
			}
		}
	}
	
	public void Quit(){
		if (BoltNetwork.isServer){
			DisconnectToken token = new DisconnectToken ();
			// The host-left reason goes to every client before the host shuts Bolt down.
			token.disconnectReasonID = (int)DisconnectToken.disconnectReason.hostLeft;
			foreach(BoltConnection connection in BoltNetwork.connections){
				connection.Disconnect (token);
			}
			BoltLauncher.Shutdown ();

		}else{
			//disconnect client.
			DisconnectToken token = new DisconnectToken();
			// A client only closes its own server connection, sending the left reason, where the
			// host would send hostLeft.
			token.disconnectReasonID = (int)DisconnectToken.disconnectReason.left;
			BoltNetwork.server.Disconnect (token);
		}
		
	}

	public void ChangeTeam(){
		if (PlayerManager.my != null) {
            // Asks for the other team: team 0 becomes 1, and any other value becomes 0. The
            // request goes to the server as a ChangeTeamEvent rather than writing state locally.
            var team = (PlayerManager.my.state.playerTeam == 0 ? 1 : 0);
			ChangeTeamEvent evnt = ChangeTeamEvent.Create(GlobalTargets.OnlyServer);
			evnt.team = team;
			evnt.Send();
		}
	}
	
	public void CreateLobbyPlayers(){
		for (int i = 0; i < Manager.singleton.PlayerManagerList.Count; i++) {
			PlayerManager player = Manager.singleton.PlayerManagerList[i];
			// Only players without a row get one, so repeated calls don't create duplicate rows.
			if (player.lobbyPlayer == null) {
				player.CreateLobbyPlayer ();
			}
		}
	}

	#region DropDown Code

	public void OnGameModeOptionChanged(){
		if (BoltNetwork.isServer) {
			// Changes made while the dropdown is not interactable are ignored, such as those
			// during SetGameModesOptions, which disables it before refilling.
			if(gameModeDropdown.interactable){
				SetMapsOptions();

				lobbyManager.state.gameModeIdSelected = gameModeDropdown.value;
                // The map index resets to 0 because SetMapsOptions has just rebuilt the map list
                // for the new mode.
                lobbyManager.state.mapIdSelected = 0;
            }
		}else{

			// Clients only rebuild their map list to match the mode; they never write lobby state.
			SetMapsOptions();
		}
	}
	
	public void OnMapOptionChanged(){
		if (BoltNetwork.isServer) {
			if(mapsDropdown.interactable){
				lobbyManager.state.mapIdSelected = mapsDropdown.value;
			}
		}
	}
	
	private void SetGameModesOptions(){	
		gameModeDropdown.interactable = false;
		
        gameModeDropdown.ClearOptions();
        for (int i = 0; i < GameModesData.gameModesList.Length; i++) {
            gameModeDropdown.options.Add(new Dropdown.OptionData(GameModesData.gameModesList[i].name));
        }
        // Setting 1 and then 0 forces a real value change, so the dropdown refreshes its caption
        // even when its value was already 0.
        gameModeDropdown.value = 1;
        gameModeDropdown.value = 0;
		
		if (BoltNetwork.isServer) {
			gameModeDropdown.interactable = true;
		}
			
		SetMapsOptions ();
	}
	
    private void SetMapsOptions() {
		mapsDropdown.interactable = false;

        mapsDropdown.ClearOptions();
        // Option i is the selected mode's i-th allowed map, named through GameModesData.maps. The
        // dropdown index is therefore a position in that mode's list, not a global map id.
        for (int i = 0; i < GameModesData.gameModesList[gameModeDropdown.value].allowedMaps.Length; i++) {
            mapsDropdown.options.Add(new Dropdown.OptionData(GameModesData.maps[(int)GameModesData.gameModesList[gameModeDropdown.value].allowedMaps[i]]));
        }
        mapsDropdown.value = 1;
        mapsDropdown.value = 0;
		
		if (BoltNetwork.isServer) {
			mapsDropdown.interactable = true;
		}
    }


	public void GameModeSet(){
		if (GameModesData.gameModesList[lobbyManager.state.gameModeIdSelected].hasTeams) {
		}
		
	}

	#endregion
	#region List Sorting

	public void SortPlayersList(){
		// Team modes group the rows by team and show the change-team button; other modes keep list
		// order and hide it.
		if (GameModesData.gameModesList[lobbyManager.state.gameModeIdSelected].hasTeams) {
			TeamSort ();
			changeTeamButton.SetActive(true);
		} else {
			FFASort ();
			changeTeamButton.SetActive(false);
		}
	}

	private void FFASort(){
		for (int i = 0; i < Manager.singleton.PlayerManagerList.Count; i++) {
			Manager.singleton.PlayerManagerList[i].lobbyPlayer.SetColor();
			Manager.singleton.PlayerManagerList[i].lobbyPlayer.transform.SetSiblingIndex(i);
		}
	}
	
	private void TeamSort(){
		// Rows are laid out team after team. With team sizes 2 and 3, team 0 takes indices 0–1 and
		// team 1 takes 2–4. A player without a row is skipped but still counts toward the team's
		// size.
		int siblingIndexStart = 0;
		
		for (int i = 0; i < Manager.singleton.PlayerManagerList_Teams.Length; i++) {
			for (int j = 0; j < Manager.singleton.PlayerManagerList_Teams[i].Count; j++) {
				if(Manager.singleton.PlayerManagerList_Teams[i][j].lobbyPlayer != null){
					Manager.singleton.PlayerManagerList_Teams[i][j].lobbyPlayer.SetColor();
					Manager.singleton.PlayerManagerList_Teams[i][j].lobbyPlayer.transform.SetSiblingIndex(siblingIndexStart + j);
				}
			}
			siblingIndexStart += Manager.singleton.PlayerManagerList_Teams[i].Count;
		}

	}

	public bool gameModeHasTeams(){
		// Returns false until LobbyManager has attached, so the lobby is treated as having no
		// teams before the replicated state exists.
		if (lobbyManager == null)	
			return false;

		return GameModesData.gameModesList [lobbyManager.state.gameModeIdSelected].hasTeams;
	}
	#endregion
}
