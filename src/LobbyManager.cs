/*
 * Networked lobby state as a Bolt entity. On attach it registers with Lobby, hooks callbacks on
 * the replicated mapIdSelected and gameModeIdSelected, and runs both once. Those callbacks copy
 * the ids into Manager and, on clients, into the dropdowns. When every player is ready, the host
 * runs a five-second countdown broadcast as system messages, which PlayerUnready cancels. It then
 * loads the chosen map's scene, passing the game mode in a MapLoadToken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bolt;
using TeleportBrawlData;

public class LobbyManager : Bolt.EntityBehaviour<ILobbyManager>  {

	bool startingGame;


	public override void Attached ()
	{
		Lobby.singleton.lobbyManager = this;
		if (BoltNetwork.isServer) {
			EnableChoosingOptions ();
			Manager.singleton.ServerUpdateSessionInfo();
		}
		state.AddCallback ("mapIdSelected", MapChanged);
		state.AddCallback ("gameModeIdSelected", GameModeChanged);
		
		// Runs both handlers once, so Manager and the UI reflect the values already in state at
		// attach time.
		GameModeChanged ();
		MapChanged ();

		if(PlayerManager.my!=null)
		PlayerManager.my.VoipTeamChanged();
	}
	
	public void StartGame(){
		if (BoltNetwork.isServer) {
			MapLoadToken mapLoadToken = new MapLoadToken();
			mapLoadToken.gameModeID = state.gameModeIdSelected;
			// The scene is loaded by the text of the selected map option, so option labels must
			// match scene names.
			BoltNetwork.LoadScene(Lobby.singleton.mapsDropdown.options[Lobby.singleton.mapsDropdown.value].text,mapLoadToken);
        }
	}
	
	public void CheckIfEveryPlayerIsReady () {
		// startingGame stops a second countdown from starting while one is running. An empty
		// player list never starts a game.
		if (BoltNetwork.isServer && !startingGame) {
			if (Manager.singleton.PlayerManagerList.Count <= 0) {
				return;
			}
			foreach (PlayerManager player in Manager.singleton.PlayerManagerList) {
				if (player.state.playerStatus != (int)PlayerManager.status.ready) {
					return;
				}
			}
			EveryPlayerIsReady ();
        }
		
	}
	
	public void PlayerUnready () {
		startingGame = false;
	}


	#region Network Callbacks
	private void MapChanged () {
		Manager.singleton.mapID = state.mapIdSelected;
		if (!BoltNetwork.isServer) {
			MapOptionChangedCallback(state.mapIdSelected);
		} else {
			Manager.singleton.ServerUpdateSessionInfo();
		}
	}
	
	private void GameModeChanged () {
		Manager.singleton.gameModeID = state.gameModeIdSelected;
		if (!BoltNetwork.isServer) {
			GameModeChangedCallBack(state.gameModeIdSelected);
		} else {
			Manager.singleton.ServerUpdateSessionInfo();
		}
		Lobby.singleton.SortPlayersList ();
		if(PlayerManager.my!=null)
		PlayerManager.my.VoipTeamChanged();
	}
	
	private void GameModeChangedCallBack (int field) {
		// Writing field + 1 and then field forces the dropdown to register a change, even if it
		// already held field.
		Lobby.singleton.gameModeDropdown.value = field + 1;
		Lobby.singleton.gameModeDropdown.value = field;

		SetMapOption (state.mapIdSelected);
		
	}
	
	private void MapOptionChangedCallback (int field) {
		SetMapOption (field);
	}
	
	private void SetMapOption (int mapValue) {
		Lobby.singleton.mapsDropdown.value = mapValue + 1;
		Lobby.singleton.mapsDropdown.value = mapValue;
	}

	#endregion
	 
	public void EveryPlayerIsReady () {
		startingGame = true;
		StartCoroutine (StartingGameCoroutine(5));
	}
	
	IEnumerator StartingGameCoroutine(int countdownTime){
		//Coroutine
		float currentState = countdownTime;
		// countdownTime drops each time the ceiling of the remaining time reaches it. Starting
		// from 5, the messages read 5, 4, 3, 2 and 1, one second apart. The loop ends early if
		// PlayerUnready clears startingGame.
		while (currentState > 0 && startingGame) {
			int timer = Mathf.CeilToInt (currentState);
			if (timer == countdownTime) {
				SystemMessage message = SystemMessage.Create(GlobalTargets.Everyone);
				message.message = "Starting Game in " + timer;
				message.Send();
				countdownTime--;
			}
			currentState -= Time.deltaTime;
			yield return (null);
		}
		// If startingGame has been cleared by now, the countdown was cancelled, and every peer is
		// told so.
		if (startingGame){
			StartGame ();
		} else {
			SystemMessage message = SystemMessage.Create(GlobalTargets.Everyone);
			message.message = "Countdown Canceled";
			message.Send();
		}
	}


	#region Choosing Options

	private void EnableChoosingOptions () {
		Lobby.singleton.mapsDropdown.interactable = true;
		Lobby.singleton.gameModeDropdown.interactable = true;
	}
	
	private void DisableChoosingOption () {
		Lobby.singleton.mapsDropdown.interactable = false;
		Lobby.singleton.gameModeDropdown.interactable = false;
	}

	#endregion

	public GameModesDataItem CurrentGameMode(){
		return GameModesData.gameModesList [state.gameModeIdSelected];
	}
}
