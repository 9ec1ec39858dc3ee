/*
 * Drives the options screen through the menu harness and checks each setting twice: right after it
 * is chosen, and again after leaving and re-entering the screen or restarting. That way both the
 * live effect and the saved preference are tested. The audio mixer, screen, quality settings and
 * input bindings are read directly rather than through the menu. The language test changes the
 * shared language list, so it must restore that list in its finally block for later tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class OptionsTests : MenuTest {
    /// <summary>
    /// Most tests enter the screen this way, and the scene check fails at once if the click did not
    /// navigate.
    /// </summary>
    void ToOptions() {
        ToMenu();
        Do("click MultiplayerMenu.Options");
        Assert.Equal("Options", Scene);
    }

    /// <summary>
    /// Reads an exposed parameter of the shared master mixer in decibels; the success flag that
    /// GetFloat returns is ignored.
    /// </summary>
    static float Mixer(string name) {
        SoundManager.masterMixer.GetFloat(name, out float v);
        return v;
    }

    [Fact]
    public void PreferencesAreAppliedAndSavedAndSurviveARestart() {
        ToOptions();
        Do("choose OptionsMenu.resolutionDropdown 1280x720");
        Assert.Equal(1280, Screen.width);
        Do("choose OptionsMenu.fullscreenToggle false");
        Assert.False(Screen.fullScreen);
        Do("choose OptionsMenu.vSyncToggle true");
        Do("choose OptionsMenu.detailsDropdown Low");
        Do("choose OptionsMenu.masterVolumeSlider 0.5");
        Do("choose OptionsMenu.effectsVolumeSlider 0.1");
        Do("choose OptionsMenu.musicVolumeSlider 0");
        OptionsMenu menu = Find<OptionsMenu>();
        Assert.Equal("50", menu.masterVolumeScaleText.text);
        Assert.Equal(0.5f, AudioListener.volume);
        // An effects slider at 0.1 is expected to read -20 on both effect channels, and a music
        // slider at 0 reads -80.
        Assert.Equal(-20f, Mixer("SFXVol"), 3);
        Assert.Equal(-20f, Mixer("SFX_UnscaledVol"), 3);
        Assert.Equal(-80f, Mixer("BGMVol"));
        Do("click OptionsMenu.BackButton");
        Assert.Equal("MultiplayerMenu", Scene);

        // The music level is reset before re-entering, so the -80 checked below can only come from
        // the menu reapplying the saved setting.
        SoundManager.masterMixer.SetFloat("BGMVol", 0);
        ToOptions();
        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(-80f, Mixer("BGMVol"));
        menu = Find<OptionsMenu>();
        Assert.True(menu.vSyncToggle.isOn);
        // The Low detail choice is expected at index 0 of the dropdown.
        Assert.Equal(0, menu.detailsDropdown.value);
        Assert.Equal("10", menu.effectsVolumeScaleText.text);
        Assert.Equal(0f, menu.musicVolumeSlider.value);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ChangingLanguageSavesItAndReloadsTheScreenInIt() {
        ToMenu();
        var names = LocalizationManager.languages.languagesAvailable;
        // The language list is shared static state, so the added entry is removed and English
        // reloaded in finally, even if an assertion fails.
        names.Add("Test");
        try {
            Do("click MultiplayerMenu.Options");
            OptionsMenu before = Find<OptionsMenu>();
            Assert.Equal("Options", before.optionsText.text);
            Do("choose OptionsMenu.languageDropdown Test");
            Assert.Equal("Options", Scene);
            OptionsMenu after = Find<OptionsMenu>();
            // Unity's overloaded equality makes a destroyed object compare equal to null. This
            // shows the screen was reloaded rather than updated in place.
            Assert.True(before == null);
            // Test has no text files, so its tables are empty.
            Assert.Equal("", after.optionsText.text ?? "");
            Assert.Equal(1, after.languageDropdown.value);
            Do("click OptionsMenu.BackButton");

            // A restart reloads preferences from storage, so the chosen language must have been
            // saved.
            Start();
            Assert.Equal("Test", GamePreferences.language);
        } finally {
            names.Remove("Test");
            LocalizationManager.LoadLanguage("English");
        }
    }

    [Fact]
    public void AControlIsReboundByClickingItAndPressingAKeyAndResetByDefaults() {
        ToOptions();
        Do("click OptionsMenu.SelectControlsTab");
        OptionsMenu menu = Find<OptionsMenu>();
        Do("click ControlsMenuButtonItem[Jump].ItemSelected");
        // The input stopper stays up while the menu waits for a key and goes down once a key is
        // captured.
        Assert.True(menu.inputStopper.activeSelf);
        Do("key F");
        Do("release F");
        Assert.False(menu.inputStopper.activeSelf);
        Assert.Equal("F", Find<ControlsMenuButtonItem>("ControlsMenuButtonItem[Jump]").inputKey);
        Assert.Equal(KeyCode.F, GameInputManager.controls.jump.key);
        Do("click OptionsMenu.BackButton");

        ToOptions();
        Assert.Equal(KeyCode.F, GameInputManager.controls.jump.key);
        Do("click OptionsMenu.SelectControlsTab");
        Do("click OptionsMenu.DefaultControls");
        // One frame lets the reset rebuild the control list before its 13 items are counted.
        Engine.Frame();
        Assert.Equal(KeyCode.Space, GameInputManager.controls.jump.key);
        Assert.Equal(13, Object.FindObjectsOfType<ControlsMenuButtonItem>().Length);
        Assert.Equal("Space", Find<ControlsMenuButtonItem>("ControlsMenuButtonItem[Jump]").inputKey);
        Do("click OptionsMenu.BackButton");

        Start();
        Assert.Equal(KeyCode.Space, GameInputManager.controls.jump.key);
    }

    [Fact]
    public void TheInGameOverlayHidesLanguageAndBackClosesIt() {
        ToMenu();
        // Opens the overlay over the current scene instead of navigating to it. Back must
        // therefore destroy the menu and leave the multiplayer menu loaded.
        OptionsMenu menu = OptionsMenu.CreateInGameOptionMenu();
        Engine.Frame();
        Assert.True(menu.inGameMenu);
        Assert.False(menu.languageDropdown.transform.parent.gameObject.activeSelf);
        Assert.Equal(0.4f, menu.menuBackground.color.a, 3);
        Do("click OptionsMenu.BackButton");
        Assert.True(menu == null);
        Assert.Equal("MultiplayerMenu", Scene);
    }
}
