/*
 * Runs the match flow of a networked Bolt game: the server drives character selection, spawning,
 * kills, rounds and the end of the game, and announces each phase with a GameModeMessage that
 * every peer, host included, handles in OnEvent. The message ID selects an RPC_ method. Loading
 * done opens selection, selection done spawns characters and starts a countdown, the countdown
 * ends in startGame, and RestartRound then sends newRound or endGame. Kills enter through
 * CharacterKilled on the server, which broadcasts a KillEvent, recounts living team members and
 * may end the round or queue a respawn coroutine. State is shared through this singleton,
 * Manager.singleton's alive and dead character lists, and each PlayerManager's selection token and
 * spawn point ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class for a game mode system, contains settings and communication methods
/// </summary>
public class GameModeBase : Bolt.GlobalEventListener {
    // Attributes
    public static GameModeBase singleton;
    // Settings
    [System.NonSerialized]
    [Header("Config")]
    public float chooseCharacterTime = 30;
    /// <summary>
    /// Seconds used twice with the same value: the length of the HUD countdown and the server's
    /// delay before it sends startGame, so both end together.
    /// </summary>
    [System.NonSerialized]
    public float countdownStartGameTime = 3.0f;
    [System.NonSerialized]
    public float timeAfterRoundEnd = 2.5f;
    /// <summary>
    /// Delay in seconds before PlayerRespawnCoroutine places a killed character again; it is used
    /// only when hasRespawn is set.
    /// </summary>
    [System.NonSerialized]
    public float respawnTime = 3.0f;
    /// <summary>
    /// Rounds a team must win to end the match; RestartRound skips the check entirely when this is
    /// zero or negative.
    /// </summary>
    [System.NonSerialized]
    public int maxRoundsVictories = 5;

    /// <summary>
    /// When set, CharacterKilled checks whether the kill ends the round.
    /// </summary>
    [System.NonSerialized]
    public bool hasRounds = true;
    [System.NonSerialized]
    public bool hasTeams;
    /// <summary>
    /// When set, every kill queues PlayerRespawnCoroutine for the victim.
    /// </summary>
    [System.NonSerialized]
    public bool hasRespawn;
    [System.NonSerialized]
    public bool hasObjectives;
    /// <summary>
    /// Master switch checked first by ableToOpenChangeCharacterMenu; when false the menu cannot be
    /// opened at all.
    /// </summary>
    [System.NonSerialized]
    public bool allowCallToOpenChangeCharacterMenu = false;
    /// <summary>
    /// Only matters when changeCharacterAtSpawnArea is on; if false, the menu also requires the
    /// local character to be strictly inside its team's spawn area.
    /// </summary>
    [System.NonSerialized]
    public bool allowOpeningChangeCharacterMenuOutsideSpawnArea = true;
    // Spawn
    [System.NonSerialized]
    public bool selectCharactersAtNewRound;
    /// <summary>
    /// Read only when forceRandomSpawnPointAtRespawn is set: true picks from the shared default
    /// points, false picks from the victim's team points.
    /// </summary>
    [System.NonSerialized]
    public bool forceDefaultSpawnsAtRespawn = true;
    /// <summary>
    /// When false, a respawn reuses the player's assigned spawnPointID through
    /// GetSpawnPointPosition.
    /// </summary>
    [System.NonSerialized]
    public bool forceRandomSpawnPointAtRespawn = true;
    /// <summary>
    /// Server spawns every character in RPC_FinishedChoosingCharacters when this is set.
    /// </summary>
    [System.NonSerialized]
    public bool spawnCharactersAtEverybodyFinishedChoosingCharacter = true;
    /// <summary>
    /// Server runs SpawnCharactersCoroutine on each new round when this is set.
    /// </summary>
    [System.NonSerialized]
    public bool spawnCharactersAtNewRound = true;
    /// <summary>
    /// When set, each new round shows a countdown and the server follows it with startGame.
    /// </summary>
    [System.NonSerialized]
    public bool autoGameStartCountdownAtNewRound = true;
    /// <summary>
    /// When false, characters keep their places only after the round that decides the match; every
    /// other round still resets them.
    /// </summary>
    [System.NonSerialized]
    public bool unspawnCharactersAtEndGame = true;
    // Side Settings
    [System.NonSerialized]
    public bool invertTeamSides;

    // Networking
    // Game setup
    [System.NonSerialized]
    public bool gameStarted;

    /// <summary>
    /// True while the selection screen is open; both selection coroutines loop on it, so clearing
    /// it ends selection.
    /// </summary>
    [System.NonSerialized]
    protected bool isChoosingCharacters;
    /// <summary>
    /// Guards EndRound so several kills in one round schedule only one RestartRound; RestartRound
    /// clears it.
    /// </summary>
    [System.NonSerialized]
    protected bool roundEnd;
    /// <summary>
    /// Set by startGame and cleared by newRound, so it is false during the countdown between
    /// rounds.
    /// </summary>
    protected bool _roundPlaying;
    protected bool _gameEnded;
    /// <summary>
    /// Stamped in Awake with unscaled time, so gameDuration counts real seconds even while slow
    /// motion changes the time scale.
    /// </summary>
    [System.NonSerialized]
    protected float _gameStartTime;
    public float gameStartTime { get { return _gameStartTime; } }
    public float gameDuration { get { return Time.unscaledTime - gameStartTime; } }
    protected bool _globalInvulnerable, _globalDisableSkills;
    public bool roundPlaying { get { return _roundPlaying; } }
    public bool gameEnded { get { return _gameEnded; } }
    public bool globalInvulnerable { get { return _globalInvulnerable; } }
    public bool globalDisableSkills { get { return _globalDisableSkills; } }

    /// <summary>
    /// Deadline in Bolt server time, so every peer shares the same end of selection instead of one
    /// based on its local clock.
    /// </summary>
    float _sessionCharacterSelectionEndTime;
    public float sessionCharacterSelectionEndTime { get { return _sessionCharacterSelectionEndTime; } }

    /// <summary>
    /// Computed in SceneLoaded; when true, a changed selection inside the team spawn area respawns
    /// the player at once with the new character.
    /// </summary>
    bool changeCharacterAtSpawnArea = false;

    // teams
    [System.NonSerialized]
    public int[] teamAliveCount = new int[2];
    /// <summary>
    /// Indexed by team or by winnerID, so only team values 0 and 1 fit these two-slot arrays.
    /// </summary>
    [System.NonSerialized]
    public int[] teamRoundsWon = new int[2];

    // Events
    public event System.Action allPlayersFinishedLoadEvent;
    /// <summary>
    /// Raised at the end of RPC_NewRound, after projectiles are cleared and spawning has been
    /// scheduled.
    /// </summary>
    public event System.Action onNewRound;
    /// <summary>
    /// Raised at the end of RPC_StartGame, after characters are unpaused and team alive counts are
    /// refreshed.
    /// </summary>
    public event System.Action onStartGame;

    // Methods
    // CORE METHODS --------------------------------------------------------
    protected virtual void Awake() {
        // Keeps the game mode alive across scene loads, so its state and singleton survive the
        // load into the match scene.
        DontDestroyOnLoad(this.gameObject);
        // The last instance to wake becomes the singleton that other code reads.
        singleton = this;
        _gameStartTime = Time.unscaledTime;
    }

    protected virtual void Start() {
    }

    public virtual void SceneLoaded() {
        // Needs MapInfo and the team lists to be ready, so it runs on scene load and not in Awake.
        changeCharacterAtSpawnArea = CheckIfChangeCharacterAtSpawnAreaCanBeEnabled();
    }

    protected virtual void OnDestroy() {
        // Clears any slow-motion controller set by kills so it does not outlive the game mode.
        TimeManager.RemoveSlowMotionController();
    }

    void Update() {
        // Debug key: pressing 0 on the server sends a SlowMotionTestEvent that only the server
        // handles.
        if (BoltNetwork.isServer && Input.GetKeyDown(KeyCode.Alpha0)) {
            SlowMotionTestEvent ev = SlowMotionTestEvent.Create(Bolt.GlobalTargets.OnlyServer);
            ev.Send();
        }
    }
    // ----------------------------------------------------------------------

    // GAME METHODS -------------------------------------------------------------
    // SERVER ONLY
    public override void OnEvent(SlowMotionTestEvent evnt) {
        float slowdown = 0.5f;
        // Toggles the base time scale: at 0.5 it goes back to 1.0, at any other value it becomes
        // 0.5.
        if (TimeManager.baseTimeScale == slowdown) {
            TimeManager.baseTimeScale = 1.0f;
        } else {
            TimeManager.baseTimeScale = slowdown;
        }
    }
    /// <summary>
    /// Targets Everyone, so the sending host also receives the message and runs the same RPC_
    /// method as the clients.
    /// </summary>
    public void SendGameModeMessage(gameMessageIDs id) {
        GameModeMessage msg = GameModeMessage.Create(Bolt.GlobalTargets.Everyone);
        msg.messageID = (int)id;
        msg.Send();
    }
    // SERVER ONLY
    protected void SendCustomGameModeMessage(int CustomMessageID) {
        GameModeMessage msg = GameModeMessage.Create(Bolt.GlobalTargets.Everyone);
        // set gameMessageID to specific id without causing any interference with original messages
        msg.messageID = (int)gameMessageIDs.EndGameMessages + CustomMessageID;
        msg.Send();
    }

    // CLIENT ONLY
    public override void OnEvent(GameModeMessage evnt) {
        // IDs below EndGameMessages are built-in phases; anything at or above it is handed to
        // CustomGameModeMessage with the offset removed.
        if (evnt.messageID < (int)gameMessageIDs.EndGameMessages) {
            switch ((gameMessageIDs)evnt.messageID) {
                case gameMessageIDs.allPlayerFinishedLoad:
                    RPC_PlayersFinishedLoading();
                    break;
                case gameMessageIDs.FinishedCharacterChoose:
                    RPC_FinishedChoosingCharacters();
                    break;
                case gameMessageIDs.startGame:
                    RPC_StartGame();
                    break;
                case gameMessageIDs.newRound:
                    RPC_NewRound();
                    break;
                case gameMessageIDs.endGame:
                    RPC_EndGame();
                    break;
            }
        } else {
            CustomGameModeMessage(evnt.messageID - (int)gameMessageIDs.EndGameMessages);
        }
    }
    // CLIENT ONLY
    // Override in your game Mode singleton
    protected virtual void CustomGameModeMessage(int customMessageID) {
    }

    // CLIENT ONLY
    public override void OnEvent(KillEvent evnt) {
        // A non-negative killer ID names a player's character; a negative one names a generic
        // killer, as resolved in GetKillerByID.
        IKiller killerC = GetKillerByID(evnt.killer);
        CharacterBase victimC = Manager.singleton.FindPlayerManagerByPlayerID(evnt.victim).playerCharacter;
        // UI
        GameHUD.singleton.CharacterKilled(killerC, victimC, evnt.multiKillStreak, evnt.killStreak);
        // Character
        victimC.KilledBy(killerC);
        // Other
        killerC.HasKilled(victimC);
        
        // Server
        if (BoltNetwork.isServer) {
            // Only the server changes kill, death and score counts; other peers handle this event
            // only for the HUD and the character reactions.
            PlayerKilledBy(victimC.playerManager, killerC);
            // Kills by generic killers count as the victim's death without crediting any player.
            if (killerC.isCharacter) {
                PlayerHasKilled((killerC as CharacterBase).playerManager, victimC.playerManager);
            }
        }

        // Starts the kill slow-motion effect keyed to the server frame of the kill, so peers can
        // align it with the moment it happened.
        TimeManager.SetSlowMotionController(new TimeManager.PlayerKilledSlowMotionController(), evnt.serverFrame);
    }

    // CLIENT ONLY
    public override void OnEvent(RoundWinnerEvent evnt) {
        if (hasTeams) {
            // A winnerID of -1 means nobody was alive when the round ended; no round is credited.
            if (evnt.winnerID >= 0) {
                // With teams, every peer keeps its own teamRoundsWon count; the host gets its
                // increment through the direct OnEvent call in RestartRound.
                teamRoundsWon[evnt.winnerID]++;
            }
        } else {
            PlayerManager winner = Manager.singleton.FindPlayerManagerByPlayerID(evnt.winnerID);
            if (winner != null) {
                // The score is networked state that only the server writes, so clients find the
                // winner but leave the count alone.
                if (BoltNetwork.isServer) {
                    winner.state.score++;
                }
            }
        }
    }
    // CLIENT ONLY
    public override void OnEvent(ChooseCharacterEvent evnt) {
        // Only the server applies selections, and only for events raised by a remote connection.
        if (BoltNetwork.isServer && evnt.RaisedBy != null) {
            CharacterSelectionToken selectionToken = evnt.characterSelectionToken as CharacterSelectionToken;
            // Rejects character IDs outside the character table. A null token passes through and
            // clears that player's selection.
            if (selectionToken != null && (selectionToken.characterID < 0 || selectionToken.characterID >= TeleportBrawlData.CharactersData.characters.Length)) {
                return;
            }
            PlayerManager manag = Manager.singleton.FindPlayerManagerByConnection(evnt.RaisedBy);
            manag.SetCharacterSelection(selectionToken);
        }
    }

    // SERVER ONLY
    // Called when the server detects a player changed character data;
    public virtual void OnCharacterChangedServer(PlayerManager player) {
        // Applies only when spawn-area changes are enabled and the current character is strictly
        // inside its team's spawn area.
        if (changeCharacterAtSpawnArea && player.playerCharacter != null && MapInfo.singleton.teamSpawnAreas[player.state.playerTeam].isCharacterStrictlyInside(player.playerCharacter)) {
            if (!player.playerCharacter.attachedToken.EqualsSelectionToken(player.characterSelectionToken)) {
                // A zero delay respawns at once; the respawn coroutine sees the mismatched token
                // and swaps in the newly selected character.
                StartCoroutine(PlayerRespawnCoroutine(player.playerCharacter, 0));
                return;
            }
        }
    }
    // Server and Clients
    // Called when a character is attached, your game mode should setup the player selected character depending on the game mode here, if the character is not the one selected, replace it
    public virtual void OnCharacterAttached(CharacterBase character) {
    }
    // ----------------------------------------------------------------------------

    // Overridable functions
    // Messages -----------------
    public virtual void RPC_PlayersFinishedLoading() {
        if (allPlayersFinishedLoadEvent != null) {
            allPlayersFinishedLoadEvent();
        }

        // The loading canvas is destroyed once every player has loaded, before the selection
        // screen opens.
        Destroy(CanvasCreator.singleton.loadingCanvas);

        SessionCharacterSelection();
    }
    // CLIENT CALL
    // after the client sees that all players choose a character, it starts the game, the server also starts the game then, spawning characters
    public virtual void RPC_FinishedChoosingCharacters() {

        // Every peer shows the countdown; the server sends startGame after the same number of
        // seconds.
        GameHUD.singleton.CreateCountdown(countdownStartGameTime);

        // Clearing this stops both selection coroutines if they are still looping.
        isChoosingCharacters = false;

        if (LoadoutSelectionHUD.singleton != null) {
            LoadoutSelectionHUD.singleton.DestroySelectionHUD();
        };

        // SERVER RESPONSIBILITIES
        if (BoltNetwork.isServer) {
            // Selection of random character variant for non-choosing players
            foreach (PlayerManager player in Manager.singleton.PlayerManagerList) {
                // Players still selecting when time ran out are closed off here; those with no
                // token get one built for them.
                if (player.selectingCharacter) {
                    player.selectingCharacter = false;
                    if (player.characterSelectionToken == null) {
                        // Get random loadout
                        PlayerData.LoadoutData tokenData;
                        // A player who already has a character keeps that character's loadout;
                        // otherwise a random character is picked.
                        if (player.playerCharacter != null) {
                            tokenData = player.playerCharacter.attachedToken.GetLoadoutData();
                        } else {
                            // Random.Range with ints excludes the upper bound, so the index always
                            // falls inside the character table.
                            tokenData = new PlayerData.LoadoutData((TeleportBrawlData.CharactersData.Characters)Random.Range(0, TeleportBrawlData.CharactersData.characters.Length));
                        }
                        CharacterSelectionToken token = new CharacterSelectionToken();
                        token.SetToken(tokenData);
                        player.SetCharacterSelection(token);
                    }
                }
            }
            // With this flag off, characters are not spawned here and the game starts with
            // whatever characters already exist.
            if (spawnCharactersAtEverybodyFinishedChoosingCharacter) {
                V_SpawnCharacters();
            }
            // Matches the countdown created above, so startGame arrives as the HUD countdown
            // reaches zero.
            StartCoroutine(AuxiliarMethods.WaitAndAction(countdownStartGameTime, delegate () {
                SendGameModeMessage(gameMessageIDs.startGame);
            }));
        }
    }
    // CLIENTS ONLY
    public virtual void RPC_StartGame() {
        // Setting gameStarted is what lets ableToOpenChangeCharacterMenu return true.
        _roundPlaying = true;
        gameStarted = true;
        // The server unpauses every character, host-owned and AI included; a client unpauses only
        // its own.
        if (BoltNetwork.isServer) {
            foreach (PlayerManager player in Manager.singleton.PlayerManagerList) {
                if (player.playerCharacter != null) {
                    player.playerCharacter.isPaused = false;
                }
            }
        } else {
            if (PlayerManager.my != null) {
                if (PlayerManager.my.playerCharacter != null) {
                    PlayerManager.my.playerCharacter.isPaused = false;
                }
            }
        }

        // Team counts are taken at the start so CharacterKilled can detect a team dropping to
        // zero.
        if (hasTeams) {
            SetAliveCharactersInEachTeam();
        }

        if (onStartGame != null) {
            onStartGame();
        }
    }
    // CLIENT ONLY
    public virtual void RPC_NewRound() {
        // Pausing the local character freezes play until startGame arrives again.
        _roundPlaying = false;

        if (PlayerManager.my != null) {
            if (PlayerManager.my.playerCharacter != null) {
                PlayerManager.my.playerCharacter.isPaused = true;
            }
        }
        
        // unspawn all projectiles at end of round
        for (int i = 0; i < Manager.singleton.createdProjectiles.Count; i++) {
            // Removes leftover projectiles so none carries over into the next round.
            Manager.singleton.createdProjectiles[i].DestroyProjectile();
        }
        // Same timing pair as the first start: a local countdown on every peer and a server-side
        // startGame after it.
        if (autoGameStartCountdownAtNewRound) {
            GameHUD.singleton.CreateCountdown(countdownStartGameTime);
            if (BoltNetwork.isServer) {
                StartCoroutine(AuxiliarMethods.WaitAndAction(countdownStartGameTime, delegate () {
                    SendGameModeMessage(gameMessageIDs.startGame);
                }));
            }
        }

        // Respawning at a new round is server work; clients receive the result through the
        // character entities.
        if (spawnCharactersAtNewRound) {
            if (BoltNetwork.isServer) {
                StartCoroutine(SpawnCharactersCoroutine());
            }
        }
        
        if (selectCharactersAtNewRound) {
            if (BoltNetwork.isServer) {
                for (int i = 0; i < Manager.singleton.PlayerManagerList.Count; i++) {
                    // Clearing every token on the server forces a fresh choice; a player who picks
                    // nothing gets a token in RPC_FinishedChoosingCharacters.
                    Manager.singleton.PlayerManagerList[i].SetCharacterSelection((CharacterSelectionToken)null);
                }
            }
            // Only a peer with a local player opens the selection screen;
            // SessionCharacterSelection also restarts the server's selection coroutines.
            if (PlayerManager.my != null) {
                SessionCharacterSelection();
            }
        }
        if (onNewRound != null) {
            onNewRound();
        }
    }

    // CLIENTS ONLY
    public virtual void RPC_EndGame() {
        // The analytics hook runs on the server only, so a finished game is reported once.
        if (BoltNetwork.isServer) {
            UnityAnalyticsGameEndEvent();
        }
        _gameEnded = true;
    }
    // ---------------------------
    public virtual void SessionCharacterSelection() {
        isChoosingCharacters = true;

        if (PlayerManager.my != null) {
            Instantiate(CanvasCreator.singleton.ChooseCharacterCanvasPrefab);
            // With a selection time of zero or less, no deadline or HUD timer is set, and the
            // screen stays until every player has chosen.
            if (chooseCharacterTime > 0) {
                _sessionCharacterSelectionEndTime = BoltNetwork.serverTime + chooseCharacterTime;
                LoadoutSelectionHUD.singleton.SetTimerSeconds(chooseCharacterTime);
            }
        }

        // The server marks everyone as selecting, then runs two coroutines: one times out
        // selection and sends FinishedCharacterChoose, the other ends selection early once all
        // have chosen.
        if (BoltNetwork.isServer) {
            for (int i = 0; i < Manager.singleton.PlayerManagerList.Count; i++) {
                Manager.singleton.PlayerManagerList[i].selectingCharacter = true;
            }

            StartCoroutine(ChoosingCharacterCoroutine());
            StartCoroutine(CheckIfEveryPlayerChoosedACharacter());
        }
    }
    
    public virtual void V_SpawnCharacters() {
        // Spawn points must be assigned first, because SpawnCharacter reads each player's
        // spawnPointID for its position.
        SetSpawnPoints();
        for (int i = 0; i < Manager.singleton.PlayerManagerList.Count; i++) {
            SpawnCharacter(Manager.singleton.PlayerManagerList[i], false);
        }
        // Runs the staged spawn sequence over the alive characters just created: reset, reveal,
        // then hand over control.
        StartCoroutine(SpawnCharactersCoroutine());
    }

    // Only In Server Calls it
    public virtual CharacterBase SpawnCharacter(PlayerManager playerM, bool replaced) {
        // Spawns whatever is in the player's current selection token.
        return SpawnCharacter(playerM, playerM.characterSelectionToken, replaced);
    }

    // Only In Server Calls it
    public virtual CharacterBase SpawnCharacter(PlayerManager playerM, CharacterSelectionToken characterSelectionToken, bool replaced) {
        // instantiate character
        CharacterAttachedToken attachToken = new CharacterAttachedToken();
        // The attach token carries the loadout, the owner's player ID and whether this replaces an
        // earlier character, so every peer can set it up in OnCharacterAttached.
        attachToken.SetToken(characterSelectionToken);
        attachToken.playerOwnerID = playerM.playerID;
        attachToken.characterReplace = replaced;
        // The token's characterID indexes the character table to pick the prefab, and the player's
        // assigned spawn point gives the position.
        BoltEntity clone = BoltNetwork.Instantiate(TeleportBrawlData.CharactersData.characters[characterSelectionToken.characterID].characterPrefab, attachToken, GetSpawnPointPosition(playerM), Quaternion.identity);

        CharacterBase myCharacter = clone.gameObject.GetComponent<CharacterBase>();
        myCharacter.characterID = characterSelectionToken.characterID;
        myCharacter.playerManager = playerM;

        // The new character becomes the player's current one; an older character is not removed
        // here.
        playerM.playerCharacter = myCharacter;

        return playerM.playerCharacter;
    }

    /// <summary>
    /// True only when a selection exists and differs from the loadout the character was spawned
    /// with; a null selection never forces a replacement.
    /// </summary>
    public virtual bool CheckChangedCharacter(CharacterBase character) {
        if(character.playerManager.characterSelectionToken == null) {
            return false;
        }
        if (!character.attachedToken.EqualsSelectionToken(character.playerManager.characterSelectionToken)) {
            return true;
        }
        return false;
    }

    // Only In Server Calls it
    // create the new character and destroy the current one
    public virtual CharacterBase ReplaceCharacter(CharacterBase character) {

        int ult = 0;

        PlayerManager playerM = character.playerManager;
        // Ultimate points carry over only when the new selection keeps the same character, such as
        // a loadout change; switching characters starts again from zero.
        if(character.characterID == character.playerManager.characterSelectionToken.characterID) {
            ult = character.localUltimatePoints;
        }

        // The old entity is detached from the network before its object is destroyed, and the new
        // one is then spawned with replaced set.
        BoltNetwork.Detach(character.gameObject);
        Destroy(character.gameObject);

        CharacterBase newCharacter = SpawnCharacter(playerM, true);
        newCharacter.AddUltimatePoints(ult);

        return newCharacter;
    }

    /// <summary>
    /// The server runs these steps in order: place and reset each alive character, reveal it after
    /// 1 second, and after another 1.5 seconds give each one to its controller.
    /// </summary>
    public virtual IEnumerator SpawnCharactersCoroutine() {
        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
            CharacterBase character = Manager.singleton.AliveCharacters[i];
            Vector2 pos = character.transform.position;

            // A character whose selection changed is swapped for a new one, which is moved back to
            // the old character's position.
            if (CheckChangedCharacter(character)) {
                character = ReplaceCharacter(character);
                character.transform.position = pos;
            }
            
            character.resetHealth();
            // Snaps to the nearest valid spot, then a downward move settles the character onto the
            // ground before the position is copied into the networked state.
            character.characterController.FitToClosestPosition();
            character.characterController.Movement(new Vector2(0f, -5f));
            character.state.Position = character.transform.position;
            character.state.Falling = false;
            character.state.Running = false;
            character.RemoveParenting();
            // flip character to face either right or left
            if (character.transform.position.x < MapInfo.singleton.center.x) {
                character.transform.localScale = Vector3.one;
                character.state.facingRight = true;
            } else {
                character.transform.localScale = new Vector3(-1, 1, 1);
                character.state.facingRight = false;
            }

            character.Server_SpawnStart();
        }

        // Characters stay hidden during this pause, and the reveal below shows them all together.
        yield return new WaitForSeconds(1.0f);

        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
            CharacterBase character = Manager.singleton.AliveCharacters[i];
            character.state.SpawnAnim();
            character.state.unhide = true;
            character.state.showName = true;
        }

        yield return new WaitForSeconds(1.5f);

        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
            CharacterBase character = Manager.singleton.AliveCharacters[i];
            CharacterGainControlToken controlToken = new CharacterGainControlToken();
            controlToken.respawn = true;
            // Characters of the host's own player or of AI stay under server control; all others
            // are handed to their player's connection.
            if (character.playerManager.isMine || character.playerManager.isAI) {
                character.entity.TakeControl(controlToken);
            } else {
                character.entity.AssignControl(character.playerManager.playerConnection, controlToken);
            }

            character.Server_SpawnEnd();
        }
    }

    public virtual void GameWon(int type) {
    }

    // The server sends the recorded winner once; every peer then shows the end screen.
    protected void SendGameVictory(int victoryTeam) {
        // _gameEnded makes this a one-time send even if several victory checks fire.
        if (BoltNetwork.isServer && !_gameEnded) {
            _gameEnded = true;
            GameVictoryEvent evnt = GameVictoryEvent.Create(Bolt.GlobalTargets.Everyone);
            evnt.victoryTeam = victoryTeam;
            evnt.Send();
        }
    }

    public virtual void CharacterKilled(IKiller killer, CharacterBase victim) {
        // The victim's kill streak is updated first, then the killer's streak values are packed
        // into the event.
        victim.killStreakManager.KilledBy(killer);

        KillEvent msg = KillEvent.Create(Bolt.GlobalTargets.Everyone);
        msg.killer = killer.GetKillerID();
        msg.victim = victim.playerManager.playerID;
        // The server frame goes with the event so each peer can start the kill slow motion from
        // the same frame.
        msg.serverFrame = BoltNetwork.serverFrame;

        // Streak values are sent only for character killers; for generic killers they keep their
        // defaults.
        if (killer.isCharacter) {
            CharacterBase KillerCharacter = (CharacterBase)killer;
            KillerCharacter.killStreakManager.KilledCharacter(victim);
            msg.multiKillStreak = KillerCharacter.killStreakManager.currentMultikills;
            msg.killStreak = KillerCharacter.killStreakManager.currentKillStreak;
        }
            
        msg.Send();
        // Team alive counts are recomputed from AliveCharacters as it stands now, right before the
        // round-end checks read them.
        SetAliveCharactersInEachTeam();

        if (hasRounds) {
            if (hasTeams) {
                for (int i = 0; i < teamAliveCount.Length; i++) {
                    // In team mode, the first team found with nobody alive ends the round.
                    if (teamAliveCount[i] == 0) {
                        EndRound();
                        break;
                    }
                }
            } else {
                // Without teams the round ends once one or no characters are left, and only if no
                // round end is already pending.
                if (Manager.singleton.AliveCharacters.Count <= 1 && roundEnd == false) {
                    EndRound();
                }
            }
        }

        // The respawn is queued even if the round has just ended.
        if (hasRespawn) {
            StartCoroutine(PlayerRespawnCoroutine(victim, respawnTime));
        }
    }

    /// <summary>
    /// Killing an enemy earns 1 kill and 100 score; killing an ally takes away 1 kill and leaves
    /// the score unchanged.
    /// </summary>
    protected virtual void PlayerHasKilled(PlayerManager player, PlayerManager victim) {
        if (player.isAllyTo(victim) == false) {
            player.state.kills++;
            player.state.score += 100;
        } else {
            player.state.kills--;
        }
    }

    protected virtual void PlayerKilledBy(PlayerManager player, IKiller killer) {
        player.state.deaths++;
    }

    public virtual IEnumerator PlayerRespawnCoroutine(CharacterBase currentChar, float rTime) {
        // The character stays in place and dead for rTime seconds before anything is reset; a zero
        // delay still waits one frame.
        yield return new WaitForSeconds(rTime);
        
        currentChar.state.unhide = false;
        Vector2 spawnPos;
        if (forceRandomSpawnPointAtRespawn) {
            if (forceDefaultSpawnsAtRespawn) {
                // The random index can land on a point already in use; no other character is
                // checked here.
                spawnPos = MapInfo.singleton.defaultSpawnPoints[Random.Range(0, MapInfo.singleton.defaultSpawnPoints.Length)];
            } else {
                spawnPos = MapInfo.singleton.TeamsSpawnPoints[currentChar.playerManager.state.playerTeam][Random.Range(0, MapInfo.singleton.TeamsSpawnPoints[currentChar.playerManager.state.playerTeam].Length)];
            }
        } else {
            spawnPos = GetSpawnPointPosition(currentChar.playerManager);
        }

        // A changed selection is applied at respawn by replacing the character before it is
        // placed.
        if (CheckChangedCharacter(currentChar)) {
            currentChar = ReplaceCharacter(currentChar);
        }
        
        currentChar.resetHealth();
        // The position is written to the state and the transform, ground-fitted, and then read
        // back into the state so both agree on where it landed.
        currentChar.state.Position = spawnPos;
        currentChar.transform.position = currentChar.state.Position;
        currentChar.characterController.FitToClosestPosition();
        currentChar.characterController.Movement(new Vector2(0f, -5f));
        currentChar.state.Position = currentChar.transform.position;
        currentChar.state.Falling = false;
        currentChar.state.Running = false;
        currentChar.RemoveParenting();
        // The character is invulnerable from placement until 1 second after the spawn animation.
        currentChar.isInvulnerable = true;
        // flip character to face either right or left
        if (currentChar.transform.position.x < MapInfo.singleton.center.x) {
            currentChar.transform.localScale = Vector3.one;
            currentChar.state.facingRight = true;
        } else {
            currentChar.transform.localScale = new Vector3(-1, 1, 1);
            currentChar.state.facingRight = false;
        }
        currentChar.Server_SpawnStart();

        
        // The half-second pause keeps the character hidden before the spawn animation plays.
        yield return new WaitForSeconds(0.5f);

        currentChar.state.SpawnAnim();
        currentChar.state.unhide = true;
        currentChar.state.showName = true;

        yield return new WaitForSeconds(1.0f);
        // Dead is cleared only now, and the character is moved from the dead list to the alive
        // list, avoiding duplicates.
        currentChar.isInvulnerable = false;
        currentChar.isUntouchable = false;
        currentChar.state.Dead = false;

        if (!Manager.singleton.AliveCharacters.Contains(currentChar)) {
            Manager.singleton.AliveCharacters.Add(currentChar);
        }
        if (Manager.singleton.DeadCharacters.Contains(currentChar)) {
            Manager.singleton.DeadCharacters.Remove(currentChar);
        }

        CharacterGainControlToken controlGiveToken = new CharacterGainControlToken();
        controlGiveToken.respawn = true;

        // Control follows the same rule as the round spawn: the server keeps host and AI
        // characters and hands all others to their player's connection.
        if (currentChar.playerManager.isMine || currentChar.playerManager.isAI) {
            currentChar.entity.TakeControl(controlGiveToken);
        } else {

            currentChar.entity.AssignControl(currentChar.playerManager.playerConnection, controlGiveToken);
        }

        currentChar.Server_SpawnEnd();
    }

    public virtual void EndRound() {
        // Later calls are ignored until RestartRound runs, so one round gets one restart.
        if (!roundEnd) {
            roundEnd = true;
            // RestartRound runs timeAfterRoundEnd seconds later, giving time for the last kill to
            // be seen.
            StartCoroutine(AuxiliarMethods.WaitAndAction(timeAfterRoundEnd, RestartRound));
        }
    }

    public virtual void RestartRound() {
        // Cleared first so the next round's kills can end that round.
        roundEnd = false;

        // The first entry in AliveCharacters decides the winner: its team with teams, or its
        // player ID without.
        if (Manager.singleton.AliveCharacters.Count > 0) {
            RoundWinnerEvent msg = RoundWinnerEvent.Create(Bolt.GlobalTargets.Others);
            // In team mode, that team's count in teamRoundsWon goes up when the event is handled
            // below.
            msg.winnerID = (hasTeams ? Manager.singleton.AliveCharacters[0].playerManager.playerTeam : Manager.singleton.AliveCharacters[0].playerManager.playerID);
            msg.Send();
            // Sending with GlobalTargets.Others is paired with a direct local OnEvent call so
            // the host applies the result once too. Round counts and scores are updated before
            // the victory check below reads them.
            OnEvent(msg);
        } else {
            // With nobody alive, -1 is sent and no round or score is credited.
            RoundWinnerEvent msg = RoundWinnerEvent.Create(Bolt.GlobalTargets.Others);
            msg.winnerID = -1;
            msg.Send();
            OnEvent(msg);
        }

        // Stays -1 unless a team has reached maxRoundsVictories. For example, with a limit of 5
        // and round counts {5, 3}, team 0 is the winner.
        int winnerInMatchVictories = -1;
        if (maxRoundsVictories > 0) {
            for (int i = 0; i < teamRoundsWon.Length; i++) {
                if (teamRoundsWon[i] >= maxRoundsVictories) {
                    Debug.LogWarning("Victories" + teamRoundsWon[i]);
                    winnerInMatchVictories = i;
                    break;
                }
            }
        }

        // Characters are reset when unspawnCharactersAtEndGame is set or the match goes on; the
        // dead are revived into the alive list, all are unspawned and moved to fresh spawn points.
        if (unspawnCharactersAtEndGame || winnerInMatchVictories < 0) {
            Debug.LogWarning("Unspawning");


            for (int i = 0; i < Manager.singleton.DeadCharacters.Count; i++) {
                CharacterBase character = Manager.singleton.DeadCharacters[i];
                character.state.Dead = false;
                Manager.singleton.AliveCharacters.Add(character);
            }
            Manager.singleton.DeadCharacters.Clear();
            
            // Runs after the dead were merged in, so every character is unspawned.
            for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
                Manager.singleton.AliveCharacters[i].Unspawn();
            }
            // New spawn points are drawn, and every existing character is moved there with its
            // animations stopped, ready for the next spawn sequence.
            SetSpawnPoints();
            foreach (PlayerManager player in Manager.singleton.PlayerManagerList) {
                if (player.playerCharacter != null) {
                    player.playerCharacter.state.Position = GetSpawnPointPosition(player);
                    player.playerCharacter.transform.position = player.playerCharacter.state.Position;
                    player.playerCharacter.state.StopAnimations();
                }
            }
        }

        // With a match winner everyone gets endGame; otherwise newRound starts the next round on
        // every peer.
        if (winnerInMatchVictories >= 0) {
            SendGameModeMessage(gameMessageIDs.endGame);
        } else {
            SendGameModeMessage(gameMessageIDs.newRound);
        }
    }

    IEnumerator ChoosingCharacterCoroutine() {
        // For example, with a 30-second limit the loop subtracts each frame's deltaTime until
        // about 30 seconds pass or selection ends. A limit of zero waits only for selection to
        // end, and a negative limit exits at once.
        float timeLeft = chooseCharacterTime;
        while (isChoosingCharacters && (chooseCharacterTime == 0 || timeLeft > 0)) {
            timeLeft -= Time.deltaTime;
            yield return null;
        }
        // Sent in every case once the loop exits, whether from the timeout or from every player
        // having chosen.
        SendGameModeMessage(gameMessageIDs.FinishedCharacterChoose);
    }

    /// <summary>
    /// Once a second, checks whether every player has a selection token or is no longer selecting.
    /// </summary>
    IEnumerator CheckIfEveryPlayerChoosedACharacter() {
        while (isChoosingCharacters) {
            int numChoosedCharacters = 0;
            foreach (PlayerManager py in Manager.singleton.PlayerManagerList) {
                if (py.characterSelectionToken != null || !py.selectingCharacter) {
                    numChoosedCharacters++;
                } else {
                    // The count stops at the first undecided player, so it equals the list size
                    // only when everyone is decided.
                    break;
                }
            }
            if (numChoosedCharacters == Manager.singleton.PlayerManagerList.Count) {
                break;
            }

            yield return new WaitForSeconds(1);
        }
        // Clearing the flag lets ChoosingCharacterCoroutine exit on its next frame and send
        // FinishedCharacterChoose.
        isChoosingCharacters = false;
    }

    public void SetSpawnPoints() {
        // Without teams, one pass hands out the default spawn points to all players; with teams,
        // each team has its own pass and its own pool of points.
        int numTeams = 1;
        if (hasTeams) {
            numTeams = Manager.singleton.PlayerManagerList_Teams.Length;
        }

        for (int o = 0; o < numTeams; o++) {
            bool[] avaiableSpawnPoints;
            List<PlayerManager> playerList;
            if (hasTeams) {
                playerList = Manager.singleton.PlayerManagerList_Teams[o];
                // With invertTeamSides set, team o draws from the other team's points, matching
                // the lookup in GetSpawnPointPosition.
                avaiableSpawnPoints = new bool[!invertTeamSides ? MapInfo.singleton.TeamsSpawnPoints[o].Length : MapInfo.singleton.TeamsSpawnPoints[AuxiliarMethods.OtherTeam(o)].Length];
            } else {
                playerList = Manager.singleton.PlayerManagerList;
                avaiableSpawnPoints = new bool[MapInfo.singleton.defaultSpawnPoints.Length];
            }

            foreach (PlayerManager player in playerList) {
                // Starts at a random index and steps forward past taken points, wrapping at the
                // end. For example, with 4 points and points 1 and 2 taken, a start at 1 lands on
                // 3.
                int spawnPoint = Random.Range(0, avaiableSpawnPoints.Length);
                while (avaiableSpawnPoints[spawnPoint]) {
                    spawnPoint++;
                    if (spawnPoint == avaiableSpawnPoints.Length) {
                        spawnPoint = 0;
                    }
                }
                avaiableSpawnPoints[spawnPoint] = true;
                player.spawnPointID = spawnPoint;
            }
        }
    }

    public Vector2 GetSpawnPointPosition(PlayerManager playerManag) {
        if (hasTeams) {
            // Uses the same side swap as SetSpawnPoints, so spawnPointID indexes the list it was
            // drawn from.
            return MapInfo.singleton.TeamsSpawnPoints[(!invertTeamSides ? playerManag.state.playerTeam : AuxiliarMethods.OtherTeam(playerManag.state.playerTeam))][playerManag.spawnPointID];
        }
        return MapInfo.singleton.defaultSpawnPoints[playerManag.spawnPointID];
    }

    public void SetAliveCharactersInEachTeam() {
        // Every counter is zeroed, then rebuilt from the alive list, so it never keeps counts from
        // earlier calls.
        for (int i = 0; i < teamAliveCount.Length; i++) {
            teamAliveCount[i] = 0;
        }
        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
            // Each alive character adds one to the slot of its player's team value.
            teamAliveCount[Manager.singleton.AliveCharacters[i].playerManager.state.playerTeam]++;
        }
    }

    protected IKiller GetKillerByID(int id) {
        // Player IDs are zero or positive; negative IDs belong to generic killers such as map
        // hazards.
        if(id >= 0) {
            return Manager.singleton.FindPlayerManagerByPlayerID(id).playerCharacter;
        }
        return GenericKillers.GetGenericKillerByID(id);
    }
    protected virtual void UnityAnalyticsGameEndEvent() { }

    /// <summary>
    /// The order sets the wire values: allPlayerFinishedLoad is 0 and endGame is 4.
    /// </summary>
    public enum gameMessageIDs {
        allPlayerFinishedLoad,
        FinishedCharacterChoose,
        startGame,
        newRound,
        endGame,
        /// <summary>
        /// Not a real message: its value 5 marks where custom message IDs begin.
        /// </summary>
        EndGameMessages
    }

    protected virtual bool CheckIfChangeCharacterAtSpawnAreaCanBeEnabled() {
        // Spawn-area changes need respawns, teams, and exactly one spawn area for each team list.
        if (hasRespawn && hasTeams && MapInfo.singleton.teamSpawnAreas != null && MapInfo.singleton.teamSpawnAreas.Length == Manager.singleton.PlayerManagerList_Teams.Length) {
            return true;
        } else {
            if (hasRespawn && hasTeams) {
                Debug.LogWarning("Changing characters at spawn area disabled because spawn areas were not set correctly!!");
            }

            return false;
        }
    }

    public virtual bool ableToOpenChangeCharacterMenu() {
        if (!allowCallToOpenChangeCharacterMenu) {
            return false;
        }

        bool gameStartedOption = gameStarted;
        // When spawn-area changes are on and opening outside the area is not allowed, the game
        // must have started and the local character must be strictly inside its team's spawn area.
        if (changeCharacterAtSpawnArea && !allowOpeningChangeCharacterMenuOutsideSpawnArea) {
            return gameStartedOption && PlayerManager.my.playerCharacter != null && MapInfo.singleton.teamSpawnAreas[PlayerManager.my.state.playerTeam].isCharacterStrictlyInside(PlayerManager.my.playerCharacter);
        } else {
            return gameStartedOption;
        }
    }

    public virtual void OpenChangeCharacterMenu() {
        // Opens the same selection canvas used during session character selection.
        Instantiate(CanvasCreator.singleton.ChooseCharacterCanvasPrefab);
    }
}
