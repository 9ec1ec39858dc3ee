/*
 * Pairs three scene names with methods that build those scenes in code. Each builder adds the
 * screen's component to a root object and assigns its fields to named child controls, labels and
 * Resources prefabs. The root is activated last, so the component never runs with unassigned
 * fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

// Hosting, the session browser and the lobby.
public static partial class Scenes {
    static void RegisterLobby() {
        Engine.RegisterScene("HostGameScene", HostGameScene);
        Engine.RegisterScene("GameBrowserScene", GameBrowserScene);
        // Peer's team command and its Loaded step compare scene names with "Lobby", so this name
        // must stay in step with those checks.
        Engine.RegisterScene("Lobby", LobbyScene);
    }

    static void HostGameScene() {
        GameObject canvas = MenuCanvas();
        HostServerMenu menu = canvas.AddComponent<HostServerMenu>();
        menu.portInputField = Add<InputField>(canvas, "Port");
        menu.sessionNameField = Add<InputField>(canvas, "SessionName");
        menu.passwordField = Add<InputField>(canvas, "Password");
        // The Password content type masks what is shown; the typed text itself is unchanged.
        menu.passwordField.contentType = InputField.ContentType.Password;
        menu.hostGameText = Add<Text>(canvas, "HostGame");
        menu.cancelText = Add<Text>(canvas, "Cancel");
        menu.passwordText = Add<Text>(canvas, "PasswordLabel");
        // Activation comes after every field is set, so the menu's startup code finds them all
        // assigned.
        canvas.SetActive(true);
    }

    static void GameBrowserScene() {
        GameObject canvas = MenuCanvas();
        JoinServerMenu menu = canvas.AddComponent<JoinServerMenu>();
        menu.ipInputField = Add<InputField>(canvas, "Ip");
        menu.portInputField = Add<InputField>(canvas, "Port");
        menu.sessionsListAttach = Add<Transform>(canvas, "Sessions");
        // The list item is a prefab, not built here; if the path is wrong, Resources.Load returns
        // null and the field stays empty.
        menu.sessionListItemPrefab = Resources.Load<GameObject>("Lobby/SessionListItem");
        // Index 0 sorts by name, 1 by latency.
        menu.sortTypeButtons = new[] { Add<Button>(canvas, "SetSortTypeName"), Add<Button>(canvas, "SetSortTypeLatency") };
        menu.manualConnectText = Add<Text>(canvas, "ManualConnect");
        menu.connectText = Add<Text>(canvas, "Connect");
        menu.enterSessionText = Add<Text>(canvas, "EnterSession");
        menu.refreshText = Add<Text>(canvas, "Refresh");
        menu.cancelText = Add<Text>(canvas, "Cancel");
        menu.enterIpAdressText = Add<Text>(canvas, "IpLabel");
        menu.enterportNumberText = Add<Text>(canvas, "PortLabel");
        canvas.SetActive(true);
    }

    static void LobbyScene() {
        MenuMusic();
        // Unlike the menu screens, the lobby makes its own EventSystem and a plain root.
        // Commands.Click builds PointerEventData from EventSystem.current, so pointer clicks here
        // need that object.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = Root("Canvas");
        Lobby lobby = canvas.AddComponent<Lobby>();
        lobby.gameModeDropdown = Add<Dropdown>(canvas, "GameMode");
        lobby.mapsDropdown = Add<Dropdown>(canvas, "Map");
        // onValueChanged passes the new index, which these listeners drop because the handlers
        // take no argument.
        lobby.gameModeDropdown.onValueChanged.AddListener(v => lobby.OnGameModeOptionChanged());
        lobby.mapsDropdown.onValueChanged.AddListener(v => lobby.OnMapOptionChanged());
        // Each caption is a child of its dropdown and set as its captionText, so the dropdown
        // writes the chosen option's text into it.
        lobby.gameModeDropdown.captionText = Add<Text>(lobby.gameModeDropdown.gameObject, "Caption");
        lobby.mapsDropdown.captionText = Add<Text>(lobby.mapsDropdown.gameObject, "Caption");
        lobby.gameModeText = Add<Text>(canvas, "GameModeLabel");
        lobby.mapText = Add<Text>(canvas, "MapLabel");
        lobby.playerList = Add<Transform>(canvas, "Players");
        lobby.lobbyPlayerPrefab = Resources.Load<GameObject>("Lobby/LobbyPlayer");
        // The ready button's label is both localized and switched between READY and UNREADY.
        lobby.readyText = lobby.readyButtonText = Add<Text>(canvas, "Ready");
        lobby.changeTeamButton = Add<Button>(canvas, "ChangeTeam").gameObject;
        lobby.quitText = Add<Text>(canvas, "Quit");
        // The chat is instantiated under the canvas and is not referenced by any Lobby field.
        Object.Instantiate(Resources.Load<GameObject>("Lobby/LobbyChat"), canvas.transform);
        canvas.SetActive(true);
        // The scene entity that Bolt attaches on the server once the scene is loaded.
        GameObject manager = Root("LobbyManager");
        // The BoltEntity is added before LobbyManager on the same object, and the object is
        // activated only after the canvas is live.
        manager.AddComponent<BoltEntity>();
        manager.AddComponent<LobbyManager>();
        manager.SetActive(true);
    }
}
