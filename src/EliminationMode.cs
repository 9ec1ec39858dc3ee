/*
 * Team round mode without respawn. Each round runs a 60-second timer counted against Bolt server
 * time, and every kill cuts it by 5 seconds. When the timer runs out, sudden death starts and a
 * map closure grows in three timed phases. Each new round clears sudden death and swaps team
 * sides. Characters are chosen again each round under global invulnerability, and skills stay
 * locked until the round starts. At game end a slow-motion sequence shows the winning team before
 * the server returns to the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EliminationMode : GameModeBase
{
	/// <summary>
	/// The IDs are sent through the base class's custom message call and cast back in
	/// CustomGameModeMessage.
	/// </summary>
	private enum customGameModeMessages
	{
		SuddenDeathStart = 0
	}

	public EliminationHUDCanvas eliminationCanvas;
	public SuddenDeathMapClosure suddenDeathMapClosure;

	private int roundTime = 60;
	private int roundTimeReductionPerkill = 5;

	/// <summary>
	/// Server time at which the round timer reaches zero; set in RPC_StartGame and moved earlier by
	/// each kill.
	/// </summary>
	private float _roundTimer_ServerTimeEnd;
	private float _suddenDeath_closureServerTimeStart;
	
	/// <summary>
	/// Phase one grows the closure over 25 seconds, holds it for 15 seconds, then grows it again at
	/// a rate of one unit per 20 seconds.
	/// </summary>
	private int suddenDeath_Phase1Time = 25;
	private int suddenDeath_Phase2Delay = 15;
	private int suddenDeath_Phase2Time = 20;
	
	private bool suddenDeath;

	public EliminationMode() {
		hasTeams = true;
		hasRounds = true;
		hasRespawn = false;
		forceRandomSpawnPointAtRespawn = false;
		countdownStartGameTime = 5f;
		maxRoundsVictories = 5;
		timeAfterRoundEnd = 3f;
		chooseCharacterTime = 60f;
		allowCallToOpenChangeCharacterMenu = false;
		spawnCharactersAtEverybodyFinishedChoosingCharacter = false;
		spawnCharactersAtNewRound = false;
		selectCharactersAtNewRound = true;
		autoGameStartCountdownAtNewRound = false;
		unspawnCharactersAtEndGame = false;
	}

	void FixedUpdate () {
		if (roundPlaying) {
			if (!suddenDeath) {
				// Each peer computes the remaining time from the shared server clock; CeilToInt
				// shows 12.2 seconds as 0:13.
				float timeLeft = _roundTimer_ServerTimeEnd - BoltNetwork.serverTime;				
				if (timeLeft <= 0) {
					//SuddenDeath Start!
					eliminationCanvas.SetRoundTimer(0);
					// Every peer enters sudden death here on its own; only the server also
					// broadcasts the start, whose handler records the closure start time.
					suddenDeath = true;
					if (BoltNetwork.isServer) {
						SendCustomGameModeMessage((int)customGameModeMessages.SuddenDeathStart);
					}
				} else {
					eliminationCanvas.SetRoundTimer(Mathf.CeilToInt(timeLeft));
				}
			} else {
				float timePassed = BoltNetwork.serverTime - _suddenDeath_closureServerTimeStart;
				// Clamping keeps the closure at its start value if the recorded start lies ahead
				// of the current server time.
				if (timePassed < 0) { timePassed = 0; }

				// Worked values: 10 seconds in gives 0.4, 30 seconds gives 1, and 50 seconds gives
				// 1 + (50 - 40) / 20 = 1.5; past 60 seconds the value keeps rising above 2.
				if (timePassed <= suddenDeath_Phase1Time) { //Closure base expand	
					suddenDeathMapClosure.Set(timePassed / suddenDeath_Phase1Time);
				}
				else if (timePassed <= suddenDeath_Phase1Time + suddenDeath_Phase2Delay) { //Wait
					suddenDeathMapClosure.Set(1);
				}
				else { //Second expanssion
					suddenDeathMapClosure.Set(1 + (timePassed - (suddenDeath_Phase1Time + suddenDeath_Phase2Delay)) / suddenDeath_Phase2Time);					
				}				
			}
		}
	}

	protected override void CustomGameModeMessage(int customMessageID) {
		// SuddenDeathStart is the only ID handled; other values do nothing.
		switch ((customGameModeMessages)customMessageID) {
			case customGameModeMessages.SuddenDeathStart: {
				RPC_SuddenDeathStart();
			} break;
		}
	}

	#region Common Methods

	public override void SceneLoaded ()
	{
		base.SceneLoaded();
		GameObject eliminationCanvasGameObject = Instantiate(Resources.Load<GameObject>("Game/Modes/Elimination/EliminationCanvas"));
		eliminationCanvas = eliminationCanvasGameObject.GetComponent<EliminationHUDCanvas>();
		eliminationCanvas.HideRoundTimer(true);
		eliminationCanvas.SuddenDeathTimer(false);

		GameObject suddenDeathMapClosureGameObject = Instantiate(Resources.Load<GameObject>("Game/SuddenDeathMapClosure"));
		suddenDeathMapClosure = suddenDeathMapClosureGameObject.GetComponent<SuddenDeathMapClosure>();
		// Kept disabled at size 0 until RPC_SuddenDeathStart enables it.
		suddenDeathMapClosure.enabled = false;
		suddenDeathMapClosure.Set(0);

		_globalInvulnerable = true; //GlobalInvulnerable during choice character time
	}

	public override void OnCharacterChangedServer(PlayerManager player)
	{
		base.OnCharacterChangedServer(player);
		// A player without a character gets one spawned first; either way the respawn coroutine
		// runs with no delay.
		if (player.playerCharacter == null) {
			StartCoroutine(PlayerRespawnCoroutine(SpawnCharacter(player, false), 0));	
		} else {
			StartCoroutine(PlayerRespawnCoroutine(player.playerCharacter, 0));	
		}
	}

	public override void OnCharacterAttached(CharacterBase character)
	{
		base.OnCharacterAttached(character);
		character.isPaused = false;
	}

	public override void RestartRound()
	{
		// Sides swap on every restart, and invulnerability covers the character choice that
		// follows.
		invertTeamSides = !invertTeamSides;
		_globalInvulnerable = true;
		base.RestartRound();
	}

	private void DisableSuddenDeath() {
		suddenDeath = false;
		eliminationCanvas.SuddenDeathTimer(false);

		suddenDeathMapClosure.enabled = false;
		suddenDeathMapClosure.Set(0);

	}

	#endregion

	#region Bolt Methods

	public override void OnEvent (KillEvent evnt) {
		base.OnEvent(evnt);
		// Each peer moves its own end time, so three kills end a 60-second round 15 seconds
		// earlier.
		_roundTimer_ServerTimeEnd -= roundTimeReductionPerkill;
	}

	public override void OnEvent (RoundWinnerEvent evnt)
	{
		base.OnEvent (evnt);
		for (int i = 0; i < teamRoundsWon.Length; i++) {
			eliminationCanvas.SetTeamScore(i, teamRoundsWon[i]);
		}
	}

	void RPC_SuddenDeathStart () {		
		suddenDeath = true;
		// The closure clock starts when this message is handled on each peer.
		_suddenDeath_closureServerTimeStart = BoltNetwork.serverTime;

		eliminationCanvas.SuddenDeathTimer(true);
		suddenDeathMapClosure.enabled = true;

		//Disable every spawner
		if (BoltNetwork.isServer) {
			PowerUpSpawner[] powerUpSpawners = MapInfo.singleton.powerUpSpawners;

			for (int i = 0; i < powerUpSpawners.Length; i++) {
				powerUpSpawners[i].DisableSpawner();
			}
		}
	}

	public override void RPC_NewRound ()
	{
		// The timer, spectator view and character HUD are cleared before base handling; afterwards
		// the local character is unpaused and any sudden death left from the previous round is
		// undone.
		eliminationCanvas.HideRoundTimer(true);
		SpectatorController.singleton.DisactivateSpectator();
		GameCharacterHUD.singleton.Hide(true);

		base.RPC_NewRound();

		if (PlayerManager.my != null && PlayerManager.my.playerCharacter != null) {
			PlayerManager.my.playerCharacter.isPaused = false;
		}

		if (suddenDeath) {
			DisableSuddenDeath();
		}
	}

	public override void RPC_StartGame ()
	{
		base.RPC_StartGame();

		eliminationCanvas.HideRoundTimer(false);
		eliminationCanvas.SetRoundTimer(roundTime);
		// The end time is fixed against server time here, so every later display and kill
		// reduction works from this value.
		_roundTimer_ServerTimeEnd = BoltNetwork.serverTime + roundTime;

		if (PlayerManager.my != null && PlayerManager.my.playerCharacter != null) {
			PlayerManager.my.playerCharacter.RessetSkills();
		}

		_globalInvulnerable = false;
		// Invulnerability and the skill lock set during character choice are lifted only here.
		_globalDisableSkills = false;
	}

	public override void RPC_PlayersFinishedLoading ()
	{
		// Spawn points are assigned before the base handling runs.
		SetSpawnPoints();
		base.RPC_PlayersFinishedLoading();
	}

	public override void RPC_FinishedChoosingCharacters ()
	{
		// Skills stay disabled from the end of character choice until RPC_StartGame.
		_globalDisableSkills = true;
		base.RPC_FinishedChoosingCharacters();
	}

	public override void RPC_EndGame ()
	{
		base.RPC_EndGame();
		StartCoroutine(EndGameCoroutine());
	}

	IEnumerator EndGameCoroutine () {
		// A tie in rounds won counts as a win for team 1.
		int victoriousTeam = teamRoundsWon[0] > teamRoundsWon[1]?0:1;

		TimeManager.ForceSlowMotionController(new TimeManager.GameEndSlowMotionController(), BoltNetwork.serverFrame);

		_globalInvulnerable = true;

		if (PlayerManager.my != null) {
			GameEndSoundLoop.Create(eliminationCanvas.gameObject, PlayerManager.my.playerTeam == victoriousTeam);
		}

		// The end screen appears after 0.5 seconds, and the server returns to the lobby 5.5
		// seconds after that.
		yield return new WaitForSeconds(0.5f);
		eliminationCanvas.GameEnd(victoriousTeam);
		yield return new WaitForSeconds(5.5f);

		if (BoltNetwork.isServer) {
			GameHUD.singleton.ReturnToLobby();
		}
	}

	public override bool ableToOpenChangeCharacterMenu() {
		// The menu can be opened only while characters are being chosen.
		return isChoosingCharacters;
	}

	public override void OpenChangeCharacterMenu()
	{
		// The host resets its own selection and opens the menu directly; a client asks the server,
		// which answers the client through the same event type.
		if (BoltNetwork.isServer) {
			RessetPlayerCharacterSelection(PlayerManager.my);
			DefaultOpenChangeCharacterMenu();		
		} else {
			OpenChangeCharacterMenuEvent ev = OpenChangeCharacterMenuEvent.Create(Bolt.GlobalTargets.OnlyServer);
			ev.Send();
		}
	}
	
	private void DefaultOpenChangeCharacterMenu() {
		// A canvas is created only when none exists; the call right after Instantiate expects the
		// new canvas to have set LoadoutSelectionHUD.singleton.
		if (LoadoutSelectionHUD.singleton == null) {
			Instantiate(CanvasCreator.singleton.ChooseCharacterCanvasPrefab);
			LoadoutSelectionHUD.singleton.SetTimerEndTime(sessionCharacterSelectionEndTime);
		}
	}

	private void RessetPlayerCharacterSelection(PlayerManager player) {
		if (player.playerCharacter != null) { 
			player.playerCharacter.Unspawn();
		}
		
		// A null token clears the chosen character, and the selecting flag marks the player as
		// choosing again.
		player.SetCharacterSelection((CharacterSelectionToken)null);
		player.selectingCharacter = true;
	}

	public override void OnEvent(OpenChangeCharacterMenuEvent evnt)
	{
		// The server honours a request only during character choice; a client receiving the event
		// opens its menu.
		if (BoltNetwork.isServer && ableToOpenChangeCharacterMenu()) {
			//Ressetar o personagem do player
			RessetPlayerCharacterSelection(Manager.singleton.FindPlayerManagerByConnection(evnt.RaisedBy));
			//enviar evento para aquele player abrir o personagem :D
			OpenChangeCharacterMenuEvent ev = OpenChangeCharacterMenuEvent.Create(evnt.RaisedBy);
			ev.Send();
		} else if (!BoltNetwork.isServer) { //CLIENT
			DefaultOpenChangeCharacterMenu();
		}
	}

	protected override void UnityAnalyticsGameEndEvent()
	{
		Debug.LogWarning("MatchEnded... Sending Analytics");
		// Team scores are the rounds each team won, and hostname is the local player's name.
		UnityEngine.Analytics.Analytics.CustomEvent("EliminationMatch", new Dictionary<string, object>
		{
			{ "duration", gameDuration },
			{ "hostname", PlayerManager.my.playerName },
			{ "playersCount", Manager.singleton.PlayerManagerList.Count },
			{ "team0Score", teamRoundsWon[0] },
			{ "team1Score", teamRoundsWon[1] }
		});
	}

	#endregion
}
