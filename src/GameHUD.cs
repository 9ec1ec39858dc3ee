/*
 * Runs the in-game HUD around the character HUD: scoreboard, pause menu, countdown, kill feed,
 * multikill messages, voice chat list, card descriptions, and quit or return-to-lobby actions.
 * Awake creates the audio source and world-space canvas and hides the panels. Update reads Tab,
 * Escape and M to show the scoreboard, toggle the menu or open the character change menu. Other
 * game code reaches the public methods through the static singleton to add scoreboard rows and
 * show kill and countdown effects. Central kill banners are queued in playbackList so they play
 * one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class GameHUD : MonoBehaviour
{
    #region AWAKE

    /// Singleton
    public static GameHUD singleton;

    /// Config
    #region Config

    [Header("Config")]
    public Color blueTeamColor;
    public Color redTeamColor;
    /// <summary>
    /// Indexed by countdown step: entries 3 to 1 play on each step and entry 0 plays at the end, so
    /// at least four clips are needed.
    /// </summary>
    public AudioClip[] countdownAudio;
    /// <summary>
    /// MultikillMessage plays entries 0 to 2 for one, two, and three or more kills.
    /// </summary>
    public AudioClip[] killHudSounds;

    #endregion

    /// Fields
    #region Fields

    [Header("Fields")]
    public Animator countdownAnimator;
    public GameObject gameMenu;
    public GameObject gameFinished;
    public GameObject returnToLobbyButton;
    public Transform scoreboardHolder;
    public GameObject scoreboard;
    public Transform killInfoHolder;
    public Transform centralKillHolder;
    public Transform voipChatListHolder;
    public GameObject statusEffectHolder;
    public GameObject characterHudHolder;
    public GameMessageHUD gameMultikillMessage;
    public CardGUI cardDescription;

    /// Reference Fields
    [System.NonSerialized]
    public Transform canvasWorld;
    [System.NonSerialized]
    public GameObject charHudObject;
    [System.NonSerialized]
    public AudioSource gameHudAudio;

    #endregion

    /// Prefabs
    #region Prefabs

    [Header("Prefabs")]
    public GameObject scoreboardPlayerPrefab;
    public GameObject scoreboardTeamSeparatorPrefab;
    public GameObject killInfoPrefab;
    public GameObject centerKillInfoPrefab;
    public GameObject canvasWorldPrefab;
    public GameObject characterWorldHUD;
    public GameObject playerSpawnWarningPrefab;
    public GameObject playerSkillTargetWarningPrefab;
    public GameObject skillMaxRangeEffectPrefab;
    public GameObject entityIndicatorPrefab;
    public GameObject objectIndicatorPrefab;
    public GameObject characterDamagedScreenOverlayPrefab;
    public GameObject voipPlayerElementPrefab;

    #endregion

    #region Events

    [Header("Global Sounds")]
    public AudioClip soundSkillRefreshed;
    public AudioClip ultSkillRefreshed;
    public AudioClip soundSkillUnavaiableCooldown;

    #endregion

    /// <summary>
    /// Separator between the first team's rows and the rest; rows for team 0 are inserted above it.
    /// </summary>
    private GameObject scoreboardTeamSeparator;
    /// <summary>
    /// Queue of central kill banners. Only the first one plays, and each one removes itself and
    /// starts the next when it is done.
    /// </summary>
    public List<KillInfoHudCentral> playbackList = new List<KillInfoHudCentral>();

    private void Awake()
    {
        // Audio source that plays the countdown, multikill and kill sounds.
        gameHudAudio = SoundManager.CreateNewGlobalAudioSource(gameObject, 1, SoundManager.MixerGroups.Map);

        // The return-to-lobby button is shown only to the host of a multiplayer game.
        if (!BoltNetwork.isServer || BoltNetwork.IsSinglePlayer)
        {
            returnToLobbyButton.SetActive(false);
        }

        singleton = this;

        // The world-space canvas is instantiated once and kept in canvasWorld.
        canvasWorld = Instantiate(canvasWorldPrefab).transform;
        countdownAnimator.gameObject.SetActive(false);
        scoreboard.SetActive(false);
        HideCardDescription();
        statusEffectHolder.SetActive(false);
        gameMenu.SetActive(false);
        gameFinished.SetActive(false);
    }
    #endregion

    private void Start()
    {
        countdownAnimator.gameObject.SetActive(false);
    }

    private void Update()
    {
        // The scoreboard shows while Tab is held, but pressing Tab while typing in chat does not
        // open it.
        if (Input.GetKeyDown(KeyCode.Tab) && !GameChatManager.singleton.isChatActive())
        {
            scoreboard.SetActive(true);
        }

        // Releasing Tab always closes the scoreboard and the card description, even while
        // chatting.
        if (Input.GetKeyUp(KeyCode.Tab))
        {
            scoreboard.SetActive(false);
            cardDescription.Hide(true);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles the menu; while it is open, AbleProcessInputs returns false.
            gameMenu.SetActive(!gameMenu.activeSelf);
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            // The character change menu opens only when chat and the menu are closed, no loadout
            // selection is open, and the game mode allows it.
            if (AbleProcessInputs() && LoadoutSelectionHUD.singleton == null)
            {
                if (GameModeBase.singleton.ableToOpenChangeCharacterMenu())
                {
                    GameModeBase.singleton.OpenChangeCharacterMenu();
                }
            }
        }
    }

    /// Scoreboard
    #region Scoreboard

    public void AddPlayersToScoreboard()
    {
        // In team mode, rows go in team order with a separator between consecutive teams and none
        // after the last; with two teams that gives team 0, separator, team 1.
        if (GameModeBase.singleton.hasTeams)
        {
            for (int t = 0; t < Manager.singleton.PlayerManagerList_Teams.Length; t++)
            {
                foreach (var playerM in Manager.singleton.PlayerManagerList_Teams[t])
                {

                    //Instantiate a new player
                    GameObject newPlayerSlot = Instantiate(scoreboardPlayerPrefab);
                    ScoreboardPlayer sPlayer = newPlayerSlot.GetComponent<ScoreboardPlayer>();

                    newPlayerSlot.transform.SetParent(scoreboardHolder);
                    newPlayerSlot.transform.localScale = Vector3.one;

                    sPlayer.playerManager = playerM;
                    sPlayer.StartThis();
                }

                //separator
                if (t < Manager.singleton.PlayerManagerList_Teams.Length - 1)
                {

                    scoreboardTeamSeparator = Instantiate(scoreboardTeamSeparatorPrefab);
                    scoreboardTeamSeparator.transform.SetParent(scoreboardHolder);
                    scoreboardTeamSeparator.transform.localScale = Vector3.one;
                }
            }
        }
        else
        {
            // Without teams, every player gets a row in list order and no separator is made.
            foreach (var playerM in Manager.singleton.PlayerManagerList)
            {

                //Instantiate a new player
                GameObject newPlayerSlot = Instantiate(scoreboardPlayerPrefab);
                ScoreboardPlayer sPlayer = newPlayerSlot.GetComponent<ScoreboardPlayer>();

                newPlayerSlot.transform.SetParent(scoreboardHolder);
                newPlayerSlot.transform.localScale = Vector3.one;

                //assing the player
                sPlayer.playerManager = playerM;
                sPlayer.StartThis();
            }
        }
    }

    /// <summary>
    /// Adds a row for a single player after AddPlayersToScoreboard has built the initial list.
    /// </summary>
    public void AddPlayerToScoreboard(PlayerManager playerM)
    {
        if (GameModeBase.singleton.hasTeams)
        {
            //Instantiate a new player
            GameObject newPlayerSlot = Instantiate(scoreboardPlayerPrefab);
            ScoreboardPlayer sPlayer = newPlayerSlot.GetComponent<ScoreboardPlayer>();

            newPlayerSlot.transform.SetParent(scoreboardHolder);
            newPlayerSlot.transform.localScale = Vector3.one;

            //assing the player
            sPlayer.playerManager = playerM;
            sPlayer.StartThis();

            // A team 0 row is moved to the separator's index, which pushes the separator down.
            // From [A, Sep, B] the new row is appended and then moved to index 1, giving [A, New,
            // Sep, B]. Rows for other teams stay at the end. This needs the separator created by
            // AddPlayersToScoreboard.
            if (playerM.playerTeam == 0)
            {
                sPlayer.transform.SetSiblingIndex(scoreboardTeamSeparator.transform.GetSiblingIndex());
            }
        }
        else
        {
            //Instantiate a new player
            GameObject newPlayerSlot = Instantiate(scoreboardPlayerPrefab);
            ScoreboardPlayer sPlayer = newPlayerSlot.GetComponent<ScoreboardPlayer>();

            newPlayerSlot.transform.SetParent(scoreboardHolder);
            newPlayerSlot.transform.localScale = Vector3.one;

            //assing the player
            sPlayer.playerManager = playerM;
            sPlayer.StartThis();
        }
    }
    /// <summary>
    /// Moves an existing row after a team change, using the same placement as
    /// AddPlayerToScoreboard: above the separator for team 0, and last otherwise.
    /// </summary>
    public void UpdateScoreboardPlayerTeam(PlayerManager playerM)
    {
        playerM.scoreboardPlayer.UpdateTeam();
        if (playerM.playerTeam == 0)
        {
            playerM.scoreboardPlayer.transform.SetSiblingIndex(scoreboardTeamSeparator.transform.GetSiblingIndex());
        }
        else
        {
            playerM.scoreboardPlayer.transform.SetAsLastSibling();
        }
    }

    #endregion

    public void ShowCardDescription(Cards.BaseCard targetCard)
    {
        cardDescription.SetCard(targetCard);
        // The card is filled in before the panel is shown.
        cardDescription.Hide(false);
    }
    public void HideCardDescription()
    {
        cardDescription.Hide(true);
    }

    /// <summary>
    /// kills below 1 do nothing. One kill only plays a sound; two and three show the double or
    /// triple kill text; four or more show the multikill text and reuse the third sound.
    /// </summary>
    public void MultikillMessage(int kills)
    {
        Debug.LogError("reached");
        if (kills < 1)
        {
            return;
        }
        switch (kills)
        {
            case 1:
                gameHudAudio.PlayOneShot(killHudSounds[0]);
                Debug.LogError("play sound");
                break;
            case 2:
                ShowMultikillMessage(Localization.game.doubleKill);

                gameHudAudio.PlayOneShot(killHudSounds[1]);
                break;
            case 3:
                ShowMultikillMessage(Localization.game.tripleKill);
                gameHudAudio.PlayOneShot(killHudSounds[2]);
                break;
            default:
                ShowMultikillMessage(Localization.game.multiKill);
                gameHudAudio.PlayOneShot(killHudSounds[2]);
                break;
        }
    }
    private void ShowMultikillMessage(string message)
    {
        // The message stays up for three seconds.
        gameMultikillMessage.DisplayMessage(message, 3);
    }

    /// Countdown
    #region Countdown

    public void CreateCountdown(float time)
    {
        StartCoroutine(CountdownCoroutine(time));
    }
    private IEnumerator CountdownCoroutine(float time)
    {
        countdownAnimator.gameObject.SetActive(true);

        // time is split into three equal waits. With time 3, the triggers "3", "2" and "1" fire
        // one second apart, the final clip plays once time has passed, and then the animator is
        // hidden.
        int currentStep = 3;
        float steps = time / currentStep;

        while (currentStep > 0)
        {
            gameHudAudio.PlayOneShot(countdownAudio[currentStep], 0.7f);
            // Animator trigger names are the step digits.
            countdownAnimator.SetTrigger(currentStep.ToString());
            currentStep--;
            yield return new WaitForSeconds(steps);
        }
        gameHudAudio.PlayOneShot(countdownAudio[0], 0.7f);
        countdownAnimator.gameObject.SetActive(false);
    }

    #endregion

    #region Kill Info

    public void CharacterKilled(IKiller killer, CharacterBase victim, int currentMultiKillStreak, int currentKillStreak)
    {
        GameObject newKillInfo = Instantiate(killInfoPrefab);
        newKillInfo.transform.SetParent(killInfoHolder);
        newKillInfo.transform.localScale = Vector3.one;

        // The feed entry's KillInfoHud sits in the prefab's children and fades itself out from its
        // own Start.
        KillInfoHud hud = newKillInfo.GetComponentInChildren<KillInfoHud>();

        hud.killerField.text = killer.killFeedName;
        hud.killerField.color = killer.killFeedColor;

        hud.victimField.text = victim.playerManager.playerName;
        hud.victimField.color = victim.killFeedColor;

        // ------------------------ Center Hud ------------------------ 
        GameObject newCentralKillInfo = Instantiate(centerKillInfoPrefab);
        newCentralKillInfo.transform.SetParent(centralKillHolder);
        newCentralKillInfo.transform.localScale = Vector3.one;
        // Central banners are centred on their holder.
        newCentralKillInfo.GetComponent<RectTransform>().localPosition = Vector3.zero;

        KillInfoHudCentral centralHud = newCentralKillInfo.GetComponent<KillInfoHudCentral>();

        // When a portrait is null, the prefab's sprite is kept.
        if (victim.killFeedPortraitImage != null)
        {
            centralHud.victimCharPortrait.sprite = victim.killFeedPortraitImage;
        }
        centralHud.victimField.text = victim.playerManager.playerName;

        if (killer.killFeedPortraitImage != null)
        {
            centralHud.killerCharPortrait.sprite = killer.killFeedPortraitImage;
        }
        centralHud.killerField.text = killer.killFeedName;
        // Outer icon tints are reset to white.
        centralHud.killerOuterIcon.color = Color.white;
        centralHud.victimOuterIcon.color = Color.white;

        // The kill text comes from the killer, which builds it from the victim and both streak
        // counts.
        centralHud.killDescription.text = killer.GetKillMessage(victim, currentMultiKillStreak, currentKillStreak);
        // Init must come last: it queues the banner and starts it right away if no other banner is
        // playing.
        centralHud.Init();
    }

    #endregion

    #region Game

    /// <summary>
    /// Adds a voice chat row for a player and returns it to the caller. The name text takes the
    /// player's team colour in team modes and green otherwise, while the icon uses iconColor. The
    /// Text and Image are the first ones found in the element, including its root.
    /// </summary>
    public GameObject CreateVoipListElement(PlayerManager playerManager, Color iconColor)
    {
        GameObject newVoipListElement = GameObject.Instantiate(voipPlayerElementPrefab);
        newVoipListElement.transform.SetParent(singleton.voipChatListHolder);
        newVoipListElement.transform.localScale = Vector3.one;

        Text name = newVoipListElement.GetComponentInChildren<Text>();
        Image icon = newVoipListElement.GetComponentInChildren<Image>();

        Color finalColor;
        if (GameModeBase.singleton.hasTeams)
        {
            finalColor = AuxiliarMethods.GetTeamColor(playerManager.state.playerTeam);
        }
        else
        {
            finalColor = Color.green;
        }

        name.text = playerManager.playerName;
        name.color = finalColor;
        icon.color = iconColor;

        return newVoipListElement;
    }

    public GameObject CreateCharacterDamagedScreenOverlayEffect(CharacterBase character)
    {
        // Spawned at the character's position with no parent; the caller owns the returned object.
        GameObject effect = Instantiate(characterDamagedScreenOverlayPrefab);
        effect.transform.position = character.transform.position;
        return effect;
    }

    #endregion

    public void Resume()
    {
        // Closing the menu lets AbleProcessInputs return true again if nothing else blocks it.
        gameMenu.SetActive(false);
    }
    public void Options()
    {
        OptionsMenu.CreateInGameOptionMenu();
    }
    public void Quit()
    {
        if (BoltNetwork.isServer)
        {
            // On the host, every client is disconnected as the host leaving before Bolt shuts down.
            // A client only disconnects itself, as leaving.
            var disconnectToken = new DisconnectToken();
            disconnectToken.disconnectReasonID = (int)DisconnectToken.disconnectReason.hostLeft;

            //DESCONECTAR A LOS CLIENTES
            foreach (var con in BoltNetwork.connections)
            {
                con.Disconnect(disconnectToken);
            }

            // Bolt is shut down only after every connection has been sent the hostLeft token.
            BoltLauncher.Shutdown();
        }
        else
        {
            var disconnectToken = new DisconnectToken();
            disconnectToken.disconnectReasonID = (int)DisconnectToken.disconnectReason.left;
            // Only the server connection is closed; no shutdown is called on a client here.
            BoltNetwork.server.Disconnect(disconnectToken);
        }
    }
    public void ReturnToLobby()
    {
        // Eliminar el PM de cada uno de los players
        foreach (var pManager in Manager.singleton.PlayerManagerList)
        {
            pManager.RessetPlayer();
        }

        // The lobby scene is loaded through Bolt after every player has been reset.
        BoltNetwork.LoadScene("Lobby");
    }

    /// Util
    #region Util

    public bool AbleProcessInputs()
    {
        // Inputs are accepted only when chat is closed, the menu is closed and no loadout
        // selection is open.
        if (!GameChatManager.singleton.isChatActive() && !gameMenu.activeSelf && LoadoutSelectionHUD.singleton == null)
        {
            return true;
        }
        return false;
    }

    public bool AbleToTalk()
    {
        // Only an active chat blocks talking.
        if (!GameChatManager.singleton.isChatActive())
        {
            return true;
        }
        return false;
    }

    #endregion
}
