/*
 * Free-for-all mode with respawn in which a kill scores 3 and a death costs 1. The round length
 * and target score scale with the player count at scene load. Each fixed step refreshes the timer
 * and the top-two leaderboard. The game ends when a player reaches the target or time runs out.
 * The server then broadcasts a victory for the highest scorer, and every peer plays the end
 * sequence before the server returns to the lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreeForAllMode : GameModeBase
{
	public FFAHUDCanvas FFACanvas;
	
	private int winningScore;
	/// <summary>
	/// Overwritten by setGameConditions in SceneLoaded.
	/// </summary>
	private int roundTime = 300;
	private int pointsPerKill = 3;
	private int pointsPerDeath = 1;

	/// <summary>
	/// The top two scores seen on the last refresh, compared to detect changes.
	/// </summary>
	private int highestScore;
	private int secondScore;
	private PlayerManager leadingPlayer;

	private float _roundTimer_ServerTimeEnd;

	public FreeForAllMode() {
		hasTeams = false;
		hasRounds = false;
		hasRespawn = true;
		forceRandomSpawnPointAtRespawn = true;
		countdownStartGameTime = 5f;
		respawnTime = 5f;
		chooseCharacterTime = 45f;
		allowCallToOpenChangeCharacterMenu = true;
		spawnCharactersAtNewRound = false;
		spawnCharactersAtEverybodyFinishedChoosingCharacter = true;
		autoGameStartCountdownAtNewRound = false;
	}

	void FixedUpdate () {
		if (roundPlaying) {
			float timeLeft = _roundTimer_ServerTimeEnd - BoltNetwork.serverTime;				
			// After time runs out the server calls SendVictoryMessage every step; its _gameEnded
			// check stops repeats once the victory event has been handled.
			if (timeLeft <= 0) {				
				FFACanvas.SetRoundTimer(0);
				if (BoltNetwork.isServer) {
					SendVictoryMessage();
				}
			} else {
				FFACanvas.SetRoundTimer(Mathf.CeilToInt(timeLeft));
				UpdateHighestScore();
			}
		}
	}

	#region Common Methods

	public override void SceneLoaded () {
		base.SceneLoaded();
		GameObject FFACanvasGameObject = Instantiate(Resources.Load<GameObject>("Game/Modes/FFA/FFACanvas"));
		FFACanvas = FFACanvasGameObject.GetComponent<FFAHUDCanvas>();
		FFACanvas.HideRoundTimer(true);
		FFACanvas.setLeaderText();
		setGameConditions();
	}

	protected override void PlayerKilledBy(PlayerManager player, IKiller killer) {
		player.state.deaths++;
		// A death costs a point whether or not another player made the kill.
		player.state.score -= pointsPerDeath;
	}

	protected override void PlayerHasKilled(PlayerManager player, PlayerManager victim) {
		if (!player.isAllyTo(victim)) { 
			player.state.kills++;
			player.state.score += pointsPerKill;
		} else { //its Friendly FIRE
			// Killing an ally lowers the kill count but leaves the score unchanged.
			player.state.kills--;
		}
	}
	#endregion

	#region Bolt Methods

	public override void OnEvent(GameVictoryEvent evnt)
	{
		base.OnEvent(evnt);
		if (BoltNetwork.isServer) {
			UnityAnalyticsGameEndEvent();
		}
		_gameEnded = true;
		// A victory event without a player passes null, which the end sequence shows as a loss.
		StartCoroutine(EndGameCoroutine((evnt.victoryPlayer != null)?(evnt.victoryPlayer.gameObject.GetComponent<PlayerManager>()):null));
	}

	IEnumerator EndGameCoroutine (PlayerManager winner) {
		TimeManager.ForceSlowMotionController(new TimeManager.GameEndSlowMotionController(), BoltNetwork.serverFrame);
		// Each peer plays the win or lose loop depending on whether its own player is the winner.
		GameEndSoundLoop.Create(FFACanvas.gameObject, PlayerManager.my == winner);

		_globalInvulnerable = true;
		yield return new WaitForSeconds(0.5f);
		FFACanvas.GameEndFFA((winner != null)?(winner.playerName + " Won! "):("You Lost"));
		yield return new WaitForSeconds(5.5f);
		if (BoltNetwork.isServer) {
			GameHUD.singleton.ReturnToLobby();
		}
	}


	public void SendVictoryMessage () {
		if (_gameEnded) { return; }
		UpdateHighestScore();
		GameVictoryEvent evnt = GameVictoryEvent.Create (Bolt.GlobalTargets.Everyone);
		// -1 marks that no team won.
		evnt.victoryTeam = -1;
		PlayerManager player = GetPlayerWithHighestScore();
		if (player != null) {
			evnt.victoryPlayer = player.entity;
		}		
		evnt.Send ();
	}

	private void CheckForWinner() {
		foreach (var player in Manager.singleton.PlayerManagerList) {
			if (player.state.score >= winningScore) {
				if (BoltNetwork.isServer) {
					SendVictoryMessage();
				}
				break;
			}
		}
	}

	public void UpdateHighestScore(){		
		// Needs at least two players, because the second-highest score is read below.
		if (Manager.singleton.PlayerManagerList.Count <=1)
        {
			return;
        }
		
		int previousHighestScore = highestScore;
		int previousSecondScore = secondScore;

		List<int> scoreList = new List<int>();
		foreach (var player in Manager.singleton.PlayerManagerList) {
			scoreList.Add(player.state.score);
		}
		// Sorting is ascending, so scores 5, 9 and 2 become 2, 5, 9, giving highest 9 and second
		// 5.
		scoreList.Sort();
		highestScore = scoreList[scoreList.Count-1];
		secondScore = scoreList[scoreList.Count-2];
		
		// The leader display and win check run when the top score changes or the shown leader no
		// longer holds it; on a tie the first matching player in the list is shown.
		if(highestScore != previousHighestScore || (leadingPlayer != null && leadingPlayer.state.score != highestScore)) {
			FFACanvas.GetComponent<AudioSource>().Play();
			foreach (var player in Manager.singleton.PlayerManagerList){
				if (player.state.score == highestScore) {
					FFACanvas.SetLeadingPlayer(player.playerID);
					leadingPlayer = player;
					break;
				}
			}
			CheckForWinner();
		}
		
		if(secondScore != previousSecondScore) {						
			foreach (var player in Manager.singleton.PlayerManagerList){
				if (player.state.score == secondScore) {
					FFACanvas.SetSecondPlayer(player.playerID);
					break;
				}
			}
		}

	}

	public PlayerManager GetPlayerWithHighestScore() {
		int count = Manager.singleton.PlayerManagerList.Count;
		if (count == 0) { return null; }
		if (count == 1) { return Manager.singleton.PlayerManagerList[0]; }
		int indexHighest = 0;
		for (int i = 1; i < count; i++) {
			// Only a strictly higher score replaces the current pick, so on a tie the earliest
			// player in the list wins.
			if (Manager.singleton.PlayerManagerList[i].state.score > Manager.singleton.PlayerManagerList[indexHighest].state.score) {
				indexHighest = i;
			}
		}
		return Manager.singleton.PlayerManagerList[indexHighest];
	}

	private void setGameConditions(){
		int totalPlayers = Manager.singleton.PlayerManagerList.Count;
		// With 4 players the round lasts 120 + 200 = 320 seconds and the target is 15 + 20 = 35
		// points.
		roundTime = 120 + (totalPlayers*50);
		winningScore = 15 + (totalPlayers*5);
	}

	public override void RPC_StartGame ()
	{
		base.RPC_StartGame();
		FFACanvas.HideRoundTimer(false);
		FFACanvas.SetRoundTimer(roundTime);
		// Uses the round time scaled in setGameConditions.
		_roundTimer_ServerTimeEnd = BoltNetwork.serverTime + roundTime;
	}

	protected override void UnityAnalyticsGameEndEvent()
	{
		Debug.LogWarning("MatchEnded... Sending Analytics");
		UnityEngine.Analytics.Analytics.CustomEvent("FFAMatch", new Dictionary<string, object>
		{
			{ "duration", gameDuration },
			{ "hostname", PlayerManager.my.playerName },
			{ "playersCount", Manager.singleton.PlayerManagerList.Count}
		});
	}
	    
	#endregion
}
