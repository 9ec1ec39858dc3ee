/*
 * Keeps the game's networked session state in one scene-persistent singleton: the player managers,
 * created projectiles and alive or dead characters, plus the current map and game mode. Player
 * managers go into a global list, one of two team lists, and a dictionary keyed by player ID. Both
 * lists stay sorted by network ID. On the server it hands out projectile and player IDs, publishes
 * the host's session info, and spawns player manager entities through Bolt for remote connections,
 * the host and AI players. Whether the session counts as in the lobby or in game depends only on
 * whether a Lobby singleton exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Manager : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake; any later Manager destroys its own GameObject instead of replacing
    /// this reference.
    /// </summary>
    public static Manager singleton;
    public List<ProjectileController> createdProjectiles = new List<ProjectileController>();
    public List<PlayerManager> PlayerManagerList = new List<PlayerManager>();
    /// <summary>
    /// Indexed by a player's team number, so a team value must be 0 or 1. The two lists are only
    /// created in Awake and are null before it runs.
    /// </summary>
    public List<PlayerManager>[] PlayerManagerList_Teams = new List<PlayerManager>[2];
    /// <summary>
    /// Filled only by InsertPlayerManager; Dictionary.Add throws if the same playerID is inserted
    /// twice.
    /// </summary>
    Dictionary<int, PlayerManager> playerManagerDictionaryByID = new Dictionary<int, PlayerManager>();

    public List<CharacterBase> AliveCharacters = new List<CharacterBase>();
    public List<CharacterBase> DeadCharacters = new List<CharacterBase>();

    /// <summary>
    /// Next projectile ID to hand out; wraps inside ServerGetCurrentProjectileID and is reset by
    /// ClearManager.
    /// </summary>
    int serverProjectileCurrentUniqueID = 0;
    /// <summary>
    /// Next player ID to hand out; only ever increases, and ClearManager does not reset it.
    /// </summary>
    int serverCurrentPlayerUniqueID = 0;

    [System.NonSerialized]
    public int mapID;
    [System.NonSerialized]
    public int gameModeID;

    [System.NonSerialized]
    public SceneLoader sceneLoader;

    public bool hasTeams {
        get {
            // gameModeID must be a valid index into the game modes table, or this lookup throws.
            return TeleportBrawlData.GameModesData.gameModesList[gameModeID].hasTeams;
        }
    }


    public bool gameInProgress {
        get {
            // True whenever no Lobby exists, which includes any moment before a lobby scene has
            // loaded.
            return Lobby.singleton == null;
        }
    }

    public bool inLobby {
        get {
            return Lobby.singleton != null;
        }
    }

    void Awake() {
        if (singleton == null) {
            singleton = this;
        }
        else {
            Destroy(this.gameObject);
        }

        // Runs even on a duplicate that has just scheduled its own destruction, because Destroy
        // only takes effect at the end of the frame.
        for (int i = 0; i < PlayerManagerList_Teams.Length; i++) {
            PlayerManagerList_Teams[i] = new List<PlayerManager>();
        }
    }

    // Use this for initialization
    void Start() {
        // Keeps the lists alive across scene loads, which is why ClearManager must reset the
        // per-match collections by hand.
        DontDestroyOnLoad(this.gameObject);
    }

    public void LobbyLoaded() {
        // Gives the lobby two seconds before removing the connecting canvas, and checks first in
        // case it is already gone.
        StartCoroutine(AuxiliarMethods.WaitAndAction(2f, 
            () => {
                if (CanvasCreator.singleton.connectingCanvas != null) {
                    Destroy(CanvasCreator.singleton.connectingCanvas);
                }
            }));
    }

    public void InitializeSceneLoader() {
        if (sceneLoader == null) {
            sceneLoader = this.gameObject.AddComponent<SceneLoader>();
        }
    }

    /// <summary>
    /// Resets only per-match data; the player manager lists, the dictionary and the player ID
    /// counter are left intact.
    /// </summary>
    public void ClearManager() {
        serverProjectileCurrentUniqueID = 0;

        createdProjectiles.Clear();
        AliveCharacters.Clear();
        DeadCharacters.Clear();
    }

    public void InsertPlayerManager(PlayerManager playerManag) {
        InsertToList(playerManag, PlayerManagerList);
        InsertToTeamList(playerManag);
        playerManagerDictionaryByID.Add(playerManag.playerID, playerManag);
    }

    public void InsertToTeamList(PlayerManager playerManag) {
        List<PlayerManager> list = PlayerManagerList_Teams[playerManag.state.playerTeam];
        InsertToList(playerManag, list);
    }

    /// <summary>
    /// Keeps the list in ascending order of PackedValue. For values [3, 7], inserting 5 stops at
    /// index 1 and gives [3, 5, 7]. Inserting 9 finds no larger value and is appended, and an equal
    /// value lands after the existing one.
    /// </summary>
    void InsertToList(PlayerManager playerManag, List<PlayerManager> listToInsert) {
        if (listToInsert.Count == 0) {
            listToInsert.Add(playerManag);
        }
        else {
            for (int i = 0; i < listToInsert.Count; i++) {
                if (playerManag.entity.networkId.PackedValue < listToInsert[i].entity.networkId.PackedValue) {
                    listToInsert.Insert(i, playerManag);
                    return;
                }
            }
            listToInsert.Add(playerManag);
        }
    }

    public PlayerManager FindPlayerManagerByConnection(BoltConnection conn) {
        return PlayerManagerList.Find(x => x.playerConnection == conn);
    }

    public PlayerManager FindPlayerManagerByNetworkId(Bolt.NetworkId netID) {
        return PlayerManagerList.Find(x => x.entity.networkId == netID);
    }

    public PlayerManager FindPlayerManagerByPlayerID(int playerID) {
        Debug.LogWarning("Finding Player + players on dict = " + playerManagerDictionaryByID.Count);
        PlayerManager foundPlayer = null;
        // TryGetValue leaves foundPlayer null when the ID is absent, so callers get null rather
        // than an exception.
        playerManagerDictionaryByID.TryGetValue(playerID, out foundPlayer);
        return foundPlayer;
    }

    public ProjectileController FindProjectileByUniqueId(int id) {
        return createdProjectiles.Find(x => x.projectileUniqueID == id);
    }

    public int ServerGetCurrentProjectileID() {
        // Returns the value before incrementing. At 4000 it returns 4000, the counter becomes 4001
        // and is reset, so the next call returns 0, which gives 4001 distinct IDs per cycle.
        int toReturn = serverProjectileCurrentUniqueID;
        serverProjectileCurrentUniqueID++;
        if (serverProjectileCurrentUniqueID > 4000)
            serverProjectileCurrentUniqueID = 0;
        return toReturn;
    }

    public int ServerGetCurrentPlayerID() {
        int toReturn = serverCurrentPlayerUniqueID;
        serverCurrentPlayerUniqueID++;
        return toReturn;
    }

    public void ServerUpdateSessionInfo() {
        if(BoltNetwork.isServer && !BoltNetwork.IsSinglePlayer) {
            SessionInfoToken sessionInfo = new SessionInfoToken();
            // The mode and map IDs are sent as bytes, so only values from 0 to 255 arrive
            // unchanged.
            sessionInfo.gameModeID = (byte)gameModeID;
            sessionInfo.mapID = (byte)mapID;
            sessionInfo.gameVersion = GameData.gameVersion;
            sessionInfo.gameInProgress = gameInProgress;
            sessionInfo.hasPassword = PlayerData.sessionPassword != string.Empty;

            BoltNetwork.SetHostInfo(PlayerData.sessionName, sessionInfo);
        }
    }

    public static void ServerSendSystemMessage(string message) {
        SystemMessage systemMessage = SystemMessage.Create(Bolt.GlobalTargets.Everyone);
        systemMessage.message = message;
        systemMessage.Send();
    }

    public static PlayerManager CreatePlayerManagerForConnection(BoltConnection conn) {
        // The connection must carry a ConnectToken, since its player name is copied into the
        // attach token.
        ConnectToken connectToken = (ConnectToken)conn.ConnectToken;
        PlayerManagerAttachToken playerToken = new PlayerManagerAttachToken();
        playerToken.playerName = connectToken.playerName;
        playerToken.playerID = singleton.ServerGetCurrentPlayerID();
        
        BoltEntity playerManagerEntity = BoltNetwork.Instantiate(BoltPrefabs.PlayeManager, playerToken);
        // Gives the remote connection control of its own player manager entity.
        playerManagerEntity.AssignControl(conn);
        PlayerManager toReturn = playerManagerEntity.gameObject.GetComponent<PlayerManager>();
        toReturn.SetConnection(conn);

        return toReturn;
    }

    public static PlayerManager CreatePlayerManagerForHost() {
        PlayerManagerAttachToken playerToken = new PlayerManagerAttachToken();
        playerToken.playerName = PlayerData.playerName;
        playerToken.playerID = singleton.ServerGetCurrentPlayerID();
        BoltEntity playerManagerEntity = BoltNetwork.Instantiate(BoltPrefabs.PlayeManager, playerToken);
        // The host has no connection, so it takes control locally and stores a null connection.
        playerManagerEntity.TakeControl();
        PlayerManager toReturn = playerManagerEntity.gameObject.GetComponent<PlayerManager>();
        toReturn.SetConnection(null);

        return toReturn;
    }

    public static PlayerManager CreateAIPlayerManager() {
        PlayerManagerAttachToken playerToken = new PlayerManagerAttachToken();
        playerToken.playerName = "AI";
        playerToken.playerID = singleton.ServerGetCurrentPlayerID();
        playerToken.isAI = true;
        // No control is assigned and no connection is set for AI player managers.
        BoltEntity playerManagerEntity = BoltNetwork.Instantiate(BoltPrefabs.PlayeManager, playerToken);
        PlayerManager toReturn = playerManagerEntity.gameObject.GetComponent<PlayerManager>();
        return toReturn;
    }
}
