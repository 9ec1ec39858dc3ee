/*
 * Bolt global listener that is active across scenes and drives both the server and client sides of
 * the session. At Bolt startup it registers every protocol token class and creates the Manager. As
 * server it vets connection requests by game version, then password. It scopes entities to new
 * connections and creates player managers in the lobby or when a team is chosen, and removes them
 * on disconnect. As client it stores the accepted session's map and mode and turns refusal or
 * disconnect reason codes into error messages. It also routes network events to their targets:
 * chat and team chat, projectile removal, buffs, skill calls and HUD notices.
 */
using UdpKit;
using UnityEngine;
using UnityEngine.SceneManagement;

[BoltGlobalBehaviour]
public class NetworkCallBacks : Bolt.GlobalEventListener {
    void FixedUpdate() {
        // Advances TimeManager on the server, and on a client only once it has a server
        // connection.
        if (BoltNetwork.isServer || BoltNetwork.server != null)
            TimeManager.FrameUpdate();
    }

    public override void BoltStartBegin() {
        // Token classes must be registered here, before any connection sends or receives a token
        // of that type.
        BoltLauncher.SetUdpPlatform(new DotNetPlatform());

        BoltNetwork.RegisterTokenClass<DisconnectToken>();
        BoltNetwork.RegisterTokenClass<ConnectToken>();
        BoltNetwork.RegisterTokenClass<ConnectionAcceptedToken>();

        BoltNetwork.RegisterTokenClass<CharacterAttachedToken>();
        BoltNetwork.RegisterTokenClass<CharacterGainControlToken>();
        BoltNetwork.RegisterTokenClass<CharacterLostControlToken>();

        BoltNetwork.RegisterTokenClass<PlayerManagerAttachToken>();

        BoltNetwork.RegisterTokenClass<MapLoadToken>();
        BoltNetwork.RegisterTokenClass<SessionInfoToken>();

        BoltNetwork.RegisterTokenClass<CharacterSelectionToken>();

        BoltNetwork.RegisterTokenClass<ArcherArrowToken>();

        TeleportBrawlData.BuffData.Initialize();

        // Manager.Awake runs during AddComponent and sets the singleton, so the next line can
        // already use it.
        new GameObject("Manager").AddComponent<Manager>();
        Manager.singleton.InitializeSceneLoader();

    }

    public override void BoltShutdownBegin(Bolt.AddCallback registerDoneCallback) {
        Debug.LogWarning("BoltShutdownBegin");
        SceneManager.LoadScene("MultiplayerMenu");
        CursorManager.singleton.SetDefaultCursor();
    }

    void OnDestroy() {
        // Manager survives scene loads, so it has to be destroyed explicitly along with the game
        // mode object.
        if (Manager.singleton != null) { 
            Destroy(Manager.singleton.gameObject);
        }

        if(GameModeBase.singleton != null) {
            Destroy(GameModeBase.singleton.gameObject);
        }

        if (CanvasCreator.singleton.connectingCanvas != null) {
            Destroy(CanvasCreator.singleton.connectingCanvas);
        }
    }

    public override void ConnectFailed(UdpEndPoint endpoint, Bolt.IProtocolToken token) {
        CanvasCreator.singleton.ConnectionFailed();
    }

    public override void ConnectRequest(UdpEndPoint endpoint, Bolt.IProtocolToken token) {
        ConnectToken receivedToken = (ConnectToken)token;

        // The version is checked before the password, so a client with the wrong version is
        // refused for that reason even if its password is wrong too.
        if (receivedToken.gameVersion == GameData.gameVersion) {
            if (receivedToken.password == PlayerData.sessionPassword) {
                AcceptConnection(endpoint);
            }
            else {
                DisconnectToken refuseToken = new DisconnectToken();
                refuseToken.disconnectReasonID = (int)DisconnectToken.disconnectReason.wrongPasswrod;

                BoltNetwork.Refuse(endpoint, refuseToken);
            }
        }
        else {
            DisconnectToken refuseToken = new DisconnectToken();
            refuseToken.disconnectReasonID = (int)DisconnectToken.disconnectReason.versionMismatch;

            BoltNetwork.Refuse(endpoint, refuseToken);
        }
    }

    void AcceptConnection(UdpEndPoint endpoint) {
        ConnectionAcceptedToken acceptToken = new ConnectionAcceptedToken();
        // Sends the session state to the joining client, which applies the map and mode only when
        // a game is in progress.
        acceptToken.gameInProgress = Manager.singleton.gameInProgress;
        acceptToken.gameModeID = (byte)Manager.singleton.gameModeID;
        acceptToken.mapID = (byte)Manager.singleton.mapID;

        BoltNetwork.Accept(endpoint, acceptToken);
    }

    public override void ConnectRefused(UdpEndPoint endpoint, Bolt.IProtocolToken token) {
        DisconnectToken disconnectToken = (DisconnectToken)token;

        // Any reason ID not matched below leaves this blank placeholder as the message.
        string reason = "   ";

        if (disconnectToken.disconnectReasonID == (int)DisconnectToken.disconnectReason.wrongPasswrod) {
            reason = "Wrong Password";
        }
        else if (disconnectToken.disconnectReasonID == (int)DisconnectToken.disconnectReason.gameFull) {
            reason = "Game Full";
        }
        else if (disconnectToken.disconnectReasonID == (int)DisconnectToken.disconnectReason.versionMismatch) {
            reason = "Version Mismatch!";
        }

        CanvasCreator.singleton.ShowErrorMessage(reason);
    }

    public override void Connected(BoltConnection connection) {
        if (BoltNetwork.isServer == false) {
            Debug.LogWarning("Connection Accepted");
            ConnectionAcceptedToken receivedToken = (ConnectionAcceptedToken)BoltNetwork.server.AcceptToken;
            // In the lobby the map and mode are not copied here; they are only taken from the
            // token when joining a running game.
            if (receivedToken.gameInProgress == true) {
                Manager.singleton.mapID = receivedToken.mapID;
                Manager.singleton.gameModeID = receivedToken.gameModeID;
            }
        }
        else {
            ConnectToken receivedToken = (ConnectToken)connection.ConnectToken;
            Manager.ServerSendSystemMessage(receivedToken.playerName + " Connected");

            //Parche - Se appliquen los scopes a los player managers ahora que el jugador ya se conecto.
            for (int i = 0; i < Manager.singleton.PlayerManagerList.Count; i++) {
                Manager.singleton.PlayerManagerList[i].entity.SetScope(connection, true);
            }

            // Only the lobby creates a player manager on connect; outside it, the SelectTeamEvent
            // handler creates one once the player has picked a team.
            if (Manager.singleton.inLobby) {
                Manager.CreatePlayerManagerForConnection(connection);
                AuxiliarMethods.ScopeAllEntitiesToConnection(connection, true);
            }

        }
    }

    public override void Disconnected(BoltConnection connection) {
        if (BoltNetwork.isServer == false) {
            // Stops the client's game mode logic, since the server that drove it is gone.
            if(GameModeBase.singleton != null) {
                GameModeBase.singleton.enabled = false;
            }

            string reason = "Lost Connection";

            DisconnectToken token = (DisconnectToken)connection.DisconnectToken;

            // Without a disconnect token no message is shown, and the "Lost Connection" default is
            // not used.
            if(token != null) {
                if(token.disconnectReasonID == (int)DisconnectToken.disconnectReason.kicked) {
                    reason = "Kicked By the Server";
                }
                else if (token.disconnectReasonID == (int)DisconnectToken.disconnectReason.hostLeft) {
                    reason = "Host Left";
                }

                CanvasCreator.singleton.ShowErrorMessage(reason);
            }
        }
        else {
            // Clients that never got a player manager, for example because they left before
            // picking a team, need no cleanup.
            if(Manager.singleton != null && Manager.singleton.FindPlayerManagerByConnection(connection) != null) {
                PlayerManager toDestroy = Manager.singleton.FindPlayerManagerByConnection(connection);

                SystemMessage message = SystemMessage.Create(Bolt.GlobalTargets.Everyone);
                message.message = toDestroy.playerName + " Disconnected";
                message.Send();

                // The entity is detached from Bolt before its GameObject is destroyed.
                BoltNetwork.Detach(toDestroy.gameObject);
                Destroy(toDestroy.gameObject);
            }
        }
    }

    public override void EntityAttached(BoltEntity entity) {
        if (BoltNetwork.isServer) {
            Debug.LogWarning("SettingScopping-EntityAttached");
            // Every entity the server attaches is scoped to all connections, so clients see it at
            // once.
            entity.SetScopeAll(true);
        }
    }

    public override void OnEvent(SetPlayerStateEvent evnt) {
        if (BoltNetwork.isServer) {
            // The player manager is found by the sending connection, so a client can only change
            // its own status.
            PlayerManager manager = Manager.singleton.FindPlayerManagerByConnection(evnt.RaisedBy);
            manager.state.playerStatus = evnt.state;
        }
    }

    public override void OnEvent(ChangeTeamEvent evnt) {
        // Team changes are accepted only while the lobby exists.
        if(BoltNetwork.isServer && Lobby.singleton != null) {
            PlayerManager playerManager = Manager.singleton.FindPlayerManagerByConnection(evnt.RaisedBy);
            playerManager.state.playerTeam = evnt.team;
            playerManager.state.playerStatus = (int)PlayerManager.status.unready; //Se setea a 0. No falta, el server es el que tiene la variable playerStatus como NotReady y Ready.
        }
    }

    public override void OnEvent(ChatMessage evnt) {
        // Events whose network ID matches no known player manager are dropped.
        PlayerManager playerManager = Manager.singleton.FindPlayerManagerByNetworkId(evnt.playerNetworkID);
        if(playerManager != null) {
            if (LobbyChatManager.singleton != null) {
                LobbyChatManager.singleton.ReceiveMessage(playerManager, evnt.Message);
            }

            if (GameChatManager.singleton != null) {
                GameChatManager.singleton.ReceiveMessage(playerManager, evnt.Message);
            }
        }
    }

    public override void OnEvent(ChatTeamMessage evnt) {
        PlayerManager playerManager = Manager.singleton.FindPlayerManagerByNetworkId(evnt.playerNetworkID);
        if (playerManager != null) {
            if (BoltNetwork.isServer) {
                // When the game mode has no teams, the server neither shows nor forwards team
                // messages.
                if (Manager.singleton.hasTeams) {
                    // Team membership is read from the sender's playerTeam, which indexes the same
                    // two-entry team array.
                    for (int i = 0; i < Manager.singleton.PlayerManagerList_Teams[playerManager.playerTeam].Count; i++) {
                        PlayerManager otherPlayerManager = Manager.singleton.PlayerManagerList_Teams[playerManager.playerTeam][i];
                        if (otherPlayerManager == playerManager)
                            continue;

                        // The server's own player gets the message shown locally; every other
                        // teammate gets a copy sent only to their connection.
                        if (otherPlayerManager.isMine) {
                            if (LobbyChatManager.singleton != null) {
                                LobbyChatManager.singleton.ReceiveTeamMessage(playerManager, evnt.Message);
                            }

                            if (GameChatManager.singleton != null) {
                                GameChatManager.singleton.ReceiveTeamMessage(playerManager, evnt.Message);
                            }
                        }
                        else {
                            ChatTeamMessage message = ChatTeamMessage.Create(otherPlayerManager.playerConnection);
                            message.playerNetworkID = evnt.playerNetworkID;
                            message.Message = evnt.Message;
                            message.Send();
                        }
                    }
                }
            }
            else { //If client was received this message, show it on screen.
                if (LobbyChatManager.singleton != null) {
                    LobbyChatManager.singleton.ReceiveTeamMessage(playerManager, evnt.Message);
                }

                if (GameChatManager.singleton != null) {
                    GameChatManager.singleton.ReceiveTeamMessage(playerManager, evnt.Message);
                }
            }
        }
    }

    public override void OnEvent(SystemMessage evnt) {
        if (LobbyChatManager.singleton != null) {
            LobbyChatManager.singleton.ReceiveSystemMessage(evnt.message);
        }

        if (GameChatManager.singleton != null) {
            GameChatManager.singleton.ReceiveSystemMessage(evnt.message);
        }
    }

    public override void OnEvent(RemoveProjectileEvent evnt) {
        // Events for projectiles that are not in the list, such as ones already removed, are
        // ignored.
        ProjectileController toRemove = Manager.singleton.FindProjectileByUniqueId(evnt.projectileUniqueID);
        if (toRemove != null) {
            toRemove.Received_ProjectileCallToRemove(evnt.projectileRemoveReason);
        }
    }

    public override void OnEvent(AttachBuffEvent evnt) {
        CharacterBase buffOwner = evnt.buffOwner.gameObject.GetComponent<CharacterBase>();

        CharacterBase buffTarget = evnt.buffTarget.gameObject.GetComponent<CharacterBase>();

        // Both entities must carry a CharacterBase, because no null check is made before adding
        // the buff.
        buffTarget.Received_AddBuff(buffOwner, evnt.buffTypeID, evnt.buffUniqueID);
    }

    public override void OnEvent(RemoveBuffEvent evnt) {
        CharacterBase buffTarget = evnt.buffTarget.gameObject.GetComponent<CharacterBase>();
        buffTarget.Received_RemoveBuff(evnt.buffUniqueID, evnt.buffRemoveReason);
    }

    public override void OnEvent(SkillCustomEventReliable evnt) {
        CharacterBase character = evnt.character.gameObject.GetComponent<CharacterBase>();
        // skillID must be a valid index into the character's skill list.
        character.characterSkills[evnt.skillID].Received_SkillCustomReliableCall();
    }

    public override void OnEvent(MultikillMessageEvent evnt) {
        if(GameHUD.singleton != null) {
            GameHUD.singleton.MultikillMessage(evnt.kills);
        }
    }

    public override void OnEvent(HitConfirmEvent evnt) {
        // Only the local player's character gets the hit confirmation, and nothing happens while
        // it has none.
        if(PlayerManager.my.playerCharacter != null) {
            PlayerManager.my.playerCharacter.HitConfirm();
        }
    }

    public override void OnEvent(SelectTeamEvent evnt) {
        if(BoltNetwork.isServer) {
            // Creates the player manager for a client that joined outside the lobby, then puts it
            // on the chosen team.
            PlayerManager newPlayerManager = Manager.CreatePlayerManagerForConnection(evnt.RaisedBy);
            newPlayerManager.state.playerTeam = evnt.teamID;

            // Team 0 is announced as Blue and any other team ID as Red.
            Manager.ServerSendSystemMessage(newPlayerManager.playerName + " Joined Team " + (evnt.teamID == 0 ? "Blue" : "Red"));
        }
    }

    public override void OnEvent(ChangeTempCharacterSelectionID evnt) {
        PlayerManager sender = Manager.singleton.FindPlayerManagerByConnection(evnt.RaisedBy);
        // Ignored when the sending connection has no player manager yet.
        if (sender != null) {
            sender.SetTempCharacterSelection(evnt.characterID);
        }
    }
}
