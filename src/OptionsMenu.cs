/*
 * Options screen, used either as its own scene or as an in-game overlay made by
 * CreateInGameOptionMenu. Awake localizes the labels, wires the two tabs, fills every preference
 * control from GamePreferences and builds one rebinding row per control. Preference listeners
 * write changes back to GamePreferences immediately. For rebinding, clicking a row stores it and
 * raises the input stopper, and the next key pressed is assigned to it in Update. Controls are
 * saved whenever the menu is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour {
    public bool inGameMenu { get { return _inGameMenu; } }

    public enum tabs {
        options,
        controls
    }

    /// <summary>
    /// Indexed by the tabs enum, so the arrays must follow its order.
    /// </summary>
    public GameObject[] _tabs;
    public Button[] _tabsButtons;

    public Image menuBackground;
    [Header("Preferences")]
    public Dropdown resolutionDropdown;
    public Toggle fullscreenToggle;
    public Toggle vSyncToggle;
    public Dropdown detailsDropdown;
    public Slider masterVolumeSlider;
    public Text masterVolumeScaleText;
    public Slider effectsVolumeSlider;
    public Text effectsVolumeScaleText;
    public Slider musicVolumeSlider;
    public Text musicVolumeScaleText;
    public Dropdown languageDropdown;

    [Header("Controls")]
    public Transform controlsOptionsHolder;
    public GameObject inputStopper;

    public GameObject controlMenuButtonItemPrefab;

    [Header("Text Fields")]
    [Space(10)]
    public Text optionsText;
    public Text controlsText;
    public Text resolutionText;
    public Text fullscreenText;
    public Text detailsText;
    public Text masterVolumeText;
    public Text effectsVolumeText;
    public Text musicVolumeText;
    public Text backText;
    public Text languageText;
    public Text defaultText;
    public Text gameVersionText;

    /// <summary>
    /// Cached so that a dropdown index in OnResolutionChanged refers to the same entry that was
    /// listed.
    /// </summary>
    Resolution[] resolutions;

    private bool _inGameMenu;
    /// <summary>
    /// Null when used as a scene, and BackButton then loads the MultiplayerMenu scene.
    /// </summary>
    private System.Action backButtonPressed;

    /// <summary>
    /// The row waiting for a key, or null when no rebinding is in progress.
    /// </summary>
    private ControlsMenuButtonItem buttonItemSelected;

    List<ControlsMenuButtonItem> buttonsItems = new List<ControlsMenuButtonItem>();

    public static OptionsMenu CreateInGameOptionMenu() {
        var menu = Instantiate(Resources.Load<GameObject>("HUD/Game/OptionsMenu")).GetComponent<OptionsMenu>();

        // In-game, Back destroys this menu's object instead of changing scene.
        menu.SetAsInGame(() => { Destroy(menu.gameObject); });

        return menu;
    }

    public void SetAsInGame(System.Action callbackBackButton) {
        _inGameMenu = true;
        backButtonPressed = callbackBackButton;

        // The language row is hidden in-game because choosing a language loads the Options scene.
        languageDropdown.transform.parent.gameObject.SetActive(false);

        menuBackground.sprite = null;
        menuBackground.color = Color.black;
        // Replaces the background with plain black at 0.4 alpha.
        AuxiliarMethods.SetImageAlpha(menuBackground, 0.4f);
    }

    protected virtual void Awake() {
        SetLocalization();

        gameVersionText.text = GameData.gameVersion;

        _tabsButtons[(int)tabs.options].onClick.AddListener(SelectPreferencesTab);
        _tabsButtons[(int)tabs.controls].onClick.AddListener(SelectControlsTab);

        SelectTab((int)tabs.options);

        InitializePreferences();

        // Rebinding rows are built after preferences. DefaultControls calls the same method to
        // rebuild them.
        InitialiteControlsOptions();
    }

    private void SetLocalization() {
        optionsText.text = Localization.menus.options;
        controlsText.text = Localization.menus.controls;
        resolutionText.text = Localization.menus.resolution;
        fullscreenText.text = Localization.menus.fullScreen;
        detailsText.text = Localization.menus.details;
        masterVolumeText.text = Localization.menus.masterVolume;
        effectsVolumeText.text = Localization.menus.effectsVolume;
        musicVolumeText.text = Localization.menus.musicVolume;
        backText.text = Localization.menus.back;
        languageText.text = Localization.menus.language;
        defaultText.text = Localization.game.wordDefault;
    }

    public virtual void BackButton() {
        if (backButtonPressed != null) {
            backButtonPressed();
        } else {
            SceneManager.LoadScene("MultiplayerMenu");
        }
    }

    private void SelectPreferencesTab() {
        SelectTab((int)tabs.options);
    }
    private void SelectControlsTab() {
        SelectTab((int)tabs.controls);
    }

    private void SelectTab(int tabID) {
        for (int i = 0; i < _tabsButtons.Length; i++) {
            _tabsButtons[i].interactable = true;
        }
        _tabsButtons[tabID].interactable = false;
        for (int i = 0; i < _tabs.Length; i++) {
            _tabs[i].SetActive(false);
        }
        _tabs[tabID].SetActive(true);
    }

    #region Preferences
    void InitializePreferences() {
        resolutions = Screen.resolutions;

        resolutionDropdown.ClearOptions();

        // Falls back to index 0 if the stored size matches no listed resolution. When several
        // entries share the size, for example at different refresh rates, the last match wins.
        int defaultResolution = 0;
        for (int i = 0; i < resolutions.Length; i++) {
            Resolution res = resolutions[i];

            // The label is width x height, such as "1920x1080". Refresh rate is not shown.
            resolutionDropdown.options.Add(new Dropdown.OptionData(res.width + "x" + res.height));

            if (res.width == GamePreferences.screenWidht && res.height == GamePreferences.screenHeight) {
                defaultResolution = i;
            }
        }

        resolutionDropdown.value = defaultResolution;
        resolutionDropdown.RefreshShownValue();
        // Listeners are attached only after the initial values are set, so filling the controls
        // does not write back to GamePreferences.
        resolutionDropdown.onValueChanged.AddListener(OnResolutionChanged);

        detailsDropdown.ClearOptions();
        // The order Low, Medium, High makes indices 0 to 2 match the value stored in
        // GamePreferences.details.
        detailsDropdown.options.Add(new Dropdown.OptionData(Localization.menus.low));
        detailsDropdown.options.Add(new Dropdown.OptionData(Localization.menus.medium));
        detailsDropdown.options.Add(new Dropdown.OptionData(Localization.menus.high));
        detailsDropdown.value = GamePreferences.details;
        detailsDropdown.RefreshShownValue();
        detailsDropdown.onValueChanged.AddListener(OnDetailsChanged);

        fullscreenToggle.isOn = GamePreferences.fullScreen;
        fullscreenToggle.onValueChanged.AddListener(OnFullscreenChanged);

        // vSync is stored as an int: 0 is off and any other value is on.
        vSyncToggle.isOn = (GamePreferences.vSync == 0) ? false : true;
        vSyncToggle.onValueChanged.AddListener(OnVSyncChanged);

        masterVolumeSlider.value = GamePreferences.masterVolume;
        effectsVolumeSlider.value = GamePreferences.effectsVolume;
        musicVolumeSlider.value = GamePreferences.musicVolume;

        // Slider values are shown multiplied by 100 and rounded, so 0.75 reads "75".
        masterVolumeScaleText.text = (masterVolumeSlider.value * 100).ToString("0");
        effectsVolumeScaleText.text = (effectsVolumeSlider.value * 100).ToString("0");
        musicVolumeScaleText.text = (musicVolumeSlider.value * 100).ToString("0");

        masterVolumeSlider.onValueChanged.AddListener(OnMasterVolumeChanged);
        effectsVolumeSlider.onValueChanged.AddListener(OnEffectsVolumeChanged);
        musicVolumeSlider.onValueChanged.AddListener(OnMusicVolumeChanged);

        languageDropdown.ClearOptions();
        for (int i = 0; i < LocalizationManager.languages.languagesAvailable.Count; i++) {

            languageDropdown.options.Add(new Dropdown.OptionData(LocalizationManager.languages.languagesAvailable[i]));

        }
        // The dropdown index is the position in languagesAvailable, which must line up with
        // currentLanguageID.
        languageDropdown.value = LocalizationManager.currentLanguageID;
        languageDropdown.RefreshShownValue();
        languageDropdown.onValueChanged.AddListener(OnLanguageChanged);
    }
    public void OnResolutionChanged(int v) {
        // v indexes the cached resolutions array in the order it was listed.
        GamePreferences.SetResolution(resolutions[v]);
    }
    public void OnFullscreenChanged(bool v) {
        GamePreferences.fullScreen = v;
    }
    public void OnVSyncChanged(bool v) {
        GamePreferences.vSync = (v) ? 1 : 0;
    }
    public void OnDetailsChanged(int v) {
        GamePreferences.details = v;
    }
    public void OnMasterVolumeChanged(float v) {
        masterVolumeScaleText.text = (v * 100).ToString("0");
        GamePreferences.masterVolume = v;
    }
    public void OnEffectsVolumeChanged(float v) {
        effectsVolumeScaleText.text = (v * 100).ToString("0");
        GamePreferences.effectsVolume = v;
    }
    public void OnMusicVolumeChanged(float v) {
        musicVolumeScaleText.text = (v * 100).ToString("0");
        GamePreferences.musicVolume = v;
    }
    public void OnLanguageChanged(int id) {
        // Stores the language name, then reloads the Options scene so that Awake runs
        // SetLocalization again in the new language.
        GamePreferences.language = LocalizationManager.languages.languagesAvailable[id];
        SceneManager.LoadScene("Options");
    }
    #endregion

    private void InitialiteControlsOptions() {
        AddControlButtonItem(Localization.menus.left, GameInputManager.controls.left);
        AddControlButtonItem(Localization.menus.right, GameInputManager.controls.right);
        AddControlButtonItem(Localization.menus.up, GameInputManager.controls.up);
        AddControlButtonItem(Localization.menus.down, GameInputManager.controls.down);
        AddControlButtonItem(Localization.menus.jump, GameInputManager.controls.jump);

        for (int i = 0; i < GameInputManager.controls.skills.Length; i++) {
            // Skill labels are numbered from 0, for example "Skill 0".
            AddControlButtonItem(Localization.menus.skill + " " + i, GameInputManager.controls.skills[i]);
        }

        AddControlButtonItem(Localization.menus.voipGlobal, GameInputManager.controls.voipGlobalChannel);
        AddControlButtonItem(Localization.menus.voipTeam, GameInputManager.controls.voipTeamChannel);
    }

    public void DefaultControls() {
        for (int i = 0; i < buttonsItems.Count; i++) {
            // Existing rows are destroyed before the rebuild, otherwise the default rows would be
            // added next to them.
            Destroy(buttonsItems[i].gameObject);
        }
        buttonsItems.Clear();

        // A fresh Controls instance takes the place of the current bindings. It reaches disk
        // through SaveControls in OnDestroy.
        GameInputManager.controls = new GameInputManager.Controls();

        InitialiteControlsOptions();
    }

    private void AddControlButtonItem(string buttonName, GameInputManager.Button button) {
        ControlsMenuButtonItem controlButtonItem = Instantiate(controlMenuButtonItemPrefab).GetComponent<ControlsMenuButtonItem>();
        // The scale is reset after reparenting so the holder's scale does not distort the row.
        controlButtonItem.transform.SetParent(controlsOptionsHolder);
        controlButtonItem.transform.localScale = Vector3.one;

        controlButtonItem.Init(buttonName, button, ControlButtonItemSelected);

        buttonsItems.Add(controlButtonItem);
    }

    private void ControlButtonItemSelected(ControlsMenuButtonItem selectedItem) {
        buttonItemSelected = selectedItem;
        // The input stopper stays up while a key is awaited.
        inputStopper.gameObject.SetActive(true);
    }

    private void Update() {
        // Rebinding takes the first KeyCode in enum order that went down this frame. If none is
        // found, it falls back to Alpha0.
        if (buttonItemSelected != null && Input.anyKeyDown) {
            KeyCode key = KeyCode.Alpha0;
            foreach (KeyCode keyCode in System.Enum.GetValues(typeof(KeyCode))) {
                if (Input.GetKeyDown(keyCode)) {
                    key = keyCode;
                    break;
                }
            }

            buttonItemSelected.SetInputKey(key);

            inputStopper.gameObject.SetActive(false);
            // Clearing the selection ends rebinding, so later keys are not captured.
            buttonItemSelected = null;
        }
    }

    private void OnDestroy() {
        // Runs both when leaving the Options scene and when the in-game overlay is closed.
        GameInputManager.SaveControls();
    }
}
