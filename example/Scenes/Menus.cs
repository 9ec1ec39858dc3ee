/*
 * Pairs three scene names with builders. Two of them make a menu canvas, add the screen's
 * component, and wire its fields to named children, labels and Resources prefabs before activating
 * the canvas. The options scene instead instantiates a single prefab. The loadout editor nests
 * everything under its own root below the canvas, gives the loadout list a vertical layout, and
 * assembles the skill description panel from four labels.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The main menu, the options and the loadout editor.
public static partial class Scenes {
    static void RegisterMenus() {
        Engine.RegisterScene("MultiplayerMenu", MultiplayerMenu);
        Engine.RegisterScene("Options", Options);
        Engine.RegisterScene("LoadoutMenu", LoadoutMenu);
    }

    static void MultiplayerMenu() {
        GameObject canvas = MenuCanvas();
        MultiplayerMenu menu = canvas.AddComponent<MultiplayerMenu>();
        // This is kept as a prefab reference and is not instantiated here.
        menu.canvasManagerPrefab = Resources.Load<GameObject>("Menu/CanvasManager");
        menu.playerNameInput = Add<InputField>(canvas, "PlayerName");
        // The name field's end of edit is wired to SetPlayerName.
        menu.playerNameInput.onEndEdit.AddListener(n => menu.SetPlayerName());
        menu.joinGame = Add<Text>(canvas, "JoinGame");
        menu.hostGame = Add<Text>(canvas, "HostGame");
        menu.tutorial = Add<Text>(canvas, "Tutorial");
        menu.loadouts = Add<Text>(canvas, "Loadouts");
        menu.options = Add<Text>(canvas, "Options");
        menu.quit = Add<Text>(canvas, "Quit");
        canvas.SetActive(true);
    }

    // The same screen as the in-game overlay.
    static void Options() {
        MenuMusic();
        // The prefab is instantiated with no parent, so it sits at the scene root without the menu
        // canvas the other builders create.
        Object.Instantiate(Resources.Load<GameObject>("HUD/Game/OptionsMenu"));
    }

    static void LoadoutMenu() {
        GameObject canvas = MenuCanvas();
        GameObject root = new GameObject("LoadoutMenu");
        // Nesting under a child root keeps every editor part beneath the LoadoutMenu component. A
        // LoadoutMenu[text] target in Commands can then find these labels among that component's
        // children.
        root.transform.SetParent(canvas.transform);
        LoadoutMenu menu = root.AddComponent<LoadoutMenu>();
        menu.characterSelectionOptionPrefab = Resources.Load<GameObject>("Menu/LoadoutMenu/CharacterSelectionOption");
        menu.skillHUDPrefab = Resources.Load<GameObject>("Menu/LoadoutMenu/SkillHUD");
        menu.ultimateHUDPrefab = Resources.Load<GameObject>("Menu/LoadoutMenu/UltimateHUD");
        menu.loadoutGUIOptionPrefab = Resources.Load<GameObject>("Menu/LoadoutMenu/LoadoutGUIOption");
        menu.characterNameText = Add<Text>(root, "CharacterName");
        menu.characterDescriptionText = Add<Text>(root, "CharacterDescription");
        menu.characterImage = Add<Image>(root, "CharacterImage");
        menu.charactersSelectionHolder = Add<Transform>(root, "Characters");
        menu.skillsHolder = Add<Transform>(root, "Skills");
        menu.loadoutCardsHolder = Add<Transform>(root, "Cards");
        menu.loadoutOptionHolder = Add<RectTransform>(root, "Loadouts");
        // The layout stacks the loadout options with 5 units between entries and 10 units of
        // padding at the top.
        VerticalLayoutGroup layout = menu.loadoutOptionHolder.gameObject.AddComponent<VerticalLayoutGroup>();
        layout.spacing = 5;
        layout.padding.top = 10;
        menu.loadoutNameInputField = Add<InputField>(root, "LoadoutName");
        menu.deleteLoadoutButton = Add<Button>(root, "DeleteLoadout");
        // The label is a child of the delete button, so it moves and hides along with the button.
        menu.deleteLoadoutText = Add<Text>(menu.deleteLoadoutButton.gameObject, "Label");
        menu.newLoadoutText = Add<Text>(root, "NewLoadout");
        menu.backText = Add<Text>(root, "Back");
        SkillDescriptionHud hud = menu.skillDescriptionHUD = Add<SkillDescriptionHud>(root, "SkillDescription");
        hud.layout = hud.gameObject.AddComponent<RectTransform>();
        hud.skillName = Add<Text>(hud.gameObject, "Name");
        hud.description = Add<Text>(hud.gameObject, "Description");
        hud.cooldown = Add<Text>(hud.gameObject, "Cooldown");
        hud.type = Add<Text>(hud.gameObject, "Type");
        // The canvas is activated only after all fields, prefabs and the layout are set.
        canvas.SetActive(true);
    }
}
