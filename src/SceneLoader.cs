/*
 * Reacts to Bolt scene-load callbacks to move the game between the lobby and a match. Before a
 * match loads, it shows a loading canvas, drops the persistent audio object and adds the chosen
 * game mode component. After loading, it builds the HUDs, and the server polls until every player
 * reports finishedLoading before notifying the game mode. Loading the Lobby scene instead tears
 * down the game mode and rebuilds the lobby players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bolt;
using UdpKit;

public class SceneLoader : Bolt.GlobalEventListener 
{
    private bool gameInProgressLoad;

    public override void SceneLoadLocalBegin (string map, IProtocolToken token)
    {
        Debug.LogWarning("(tok)SceneLoadLocalBegin -> " + map);
        CanvasCreator.singleton.CreateLoadingCanvas();
        AudioDontDestroyOnLoad.instance.DestroyThis();

        if (map != "Tutorial")
        {
            // Captured before the load so SceneLoadLocalDone can tell a mid-game join from a
            // normal match start.
            gameInProgressLoad = Manager.singleton.gameInProgress;

            MapLoadToken mTok = (MapLoadToken)token;
            Manager.singleton.gameModeID = mTok.gameModeID;
            // The token's mode ID indexes gameModesList directly, so it must be set to a valid
            // index before the load; the default -1 is not one.
            Manager.singleton.gameObject.AddComponent(TeleportBrawlData.GameModesData.gameModesList[mTok.gameModeID].gameModeType);
        }
    }

    public override void SceneLoadLocalDone(string map, IProtocolToken token)
    {

        Debug.LogWarning("(tok)SceneLoadLocalDone -> " + map);

        if (map == "Lobby")
        {
            ReturnedToLobby();
        }
        else
        {
			CanvasCreator.singleton.SetLoadingCanvasToWaiting ();

            Instantiate(CanvasCreator.singleton.gameHUDCanvasPrefab);
            Instantiate(CanvasCreator.singleton.gameChatManagerPrefab);
			Instantiate(CanvasCreator.singleton.gameCharacterHUDCanvasPrefab);

            GameHUD.singleton.AddPlayersToScoreboard();

            GameModeBase.singleton.SceneLoaded();

            CursorManager.singleton.SetGameCursor();

            // A late joiner skips the loading handshake: the loading and connecting canvases are
            // removed and team selection opens instead of reporting finishedLoading.
            if(gameInProgressLoad)
            {
                if(CanvasCreator.singleton.loadingCanvas != null)
                {
                    Destroy(CanvasCreator.singleton.loadingCanvas);
                }
                if (CanvasCreator.singleton.connectingCanvas != null)
                {
                    Destroy(CanvasCreator.singleton.connectingCanvas);
                }
                TeamSelectionCanvas.Create();
            }
            else if (PlayerManager.my != null)
            {
                PlayerManager.my.SetPlayerState(PlayerManager.status.finishedLoading);
            }

            if(BoltNetwork.isServer)
            {
                StartCoroutine(CheckForEveryPlayerFinishedLoading());
                Manager.singleton.ServerUpdateSessionInfo();
            }
        }
    }

	public override void SceneLoadLocalBegin (string map)
    {
        Debug.LogWarning("SceneLoadLocalBegin -> " + map);

        if (map == "Lobby")
        {
            ReturnToLobbyBegin();
        }
    }

	public override void SceneLoadLocalDone(string map)
    {

        Debug.LogWarning("SceneLoadLocalDone -> " + map);

        if (map == "Lobby")
        {
            ReturnedToLobby();
        }
    }

    public override void SceneLoadRemoteDone(BoltConnection connection)
    {
        // A connection that finished loading outside the lobby without a PlayerManager is treated
        // as a late joiner; after a 2 second delay, every entity is scoped to it.
        if(!Manager.singleton.inLobby && Manager.singleton.FindPlayerManagerByConnection(connection) == null)
        {
            Debug.LogWarning("SceneLoadRemoteLateJoin");
            StartCoroutine(AuxiliarMethods.WaitAndAction(2f, () =>
            {
                AuxiliarMethods.ScopeAllEntitiesToConnection(connection, true);
                Debug.LogWarning("Blablabla -Scopped");
            }));
        }
    }

    void ReturnToLobbyBegin()
    {
        if(GameModeBase.singleton != null)
        {
            // Only the game mode component is destroyed; the Manager object it was added to stays.
            Destroy(GameModeBase.singleton);
        }

        CanvasCreator.singleton.CreateLoadingCanvas();
    }

    void ReturnedToLobby()
    {
        if(BoltNetwork.isServer)
        {
            Manager.singleton.ServerUpdateSessionInfo();
        }

        CursorManager.singleton.SetDefaultCursor();

        if(CanvasCreator.singleton.loadingCanvas != null)
        {
            Destroy(CanvasCreator.singleton.loadingCanvas);
        }

        Lobby.singleton.CreateLobbyPlayers();

        Manager.singleton.ClearManager();
    }

    /// <summary>
    /// Polls once per second. The inner loop stops at the first player not yet finishedLoading, so
    /// the count equals the list size only when all have finished; e.g. three players with the
    /// second still loading gives 1, not 3. An empty list matches at once.
    /// </summary>
    IEnumerator CheckForEveryPlayerFinishedLoading()
    {
        while (true)
        {
            int numberOfPlayersFinishedLoading = 0;
            foreach (PlayerManager player in Manager.singleton.PlayerManagerList)
            {
                if (player.state.playerStatus == (int)PlayerManager.status.finishedLoading)
                {
                    numberOfPlayersFinishedLoading++;
                }
                else
                {
                    break;
                }
            }

            if (numberOfPlayersFinishedLoading == Manager.singleton.PlayerManagerList.Count)
            {
                break;
            }
            
            yield return new WaitForSeconds(1f);
        }

        GameModeBase.singleton.SendGameModeMessage(GameModeBase.gameMessageIDs.allPlayerFinishedLoad);
    }
}
