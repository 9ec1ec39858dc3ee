/*
 * Drives the boot, the intro and the main menu through text commands and checks the scenes,
 * singletons and saved files that result. MenuTest.ToMenu is the shared entry point: it boots and
 * asserts the MultiplayerMenu scene. Most tests build on it, while the boot and intro tests call
 * Start directly. The name test boots twice, so anything asserted after the second boot has to
 * survive a quit and a fresh start.
 */
using System.IO;
using System.Linq;
using TeleportBrawlData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// The player's side of the menus, through the example's own commands.
public abstract class MenuTest : GameTest {

    // Boots and skips the intro with Escape.
    protected void ToMenu() {
        Start();
        Do("key Escape");
        Do("release Escape");
        Assert.Equal("MultiplayerMenu", Scene);
    }
}

public class MenuTests : MenuTest {
    [Fact]
    public void BootLoadsTheSystemsAndWritesPreferencesAndProfileBack() {
        Start();
        Assert.NotNull(SoundManager.masterMixer);
        Assert.NotNull(GenericKillers.GetGenericKiller(GenericKillers.Killers.Fall));
        Assert.Equal(Enumerable.Range(0, CardsData.cards.Length), CardsData.cards.Select(c => c.cardID));
        // Each listed key must appear quoted in the JSON, so a missing preference fails here.
        string saved = File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.json"));
        foreach (string key in new[] { "vSync", "Details", "MasterVolume", "EffectsVolume", "MusicVolume", "Language", "PlayerData" })
            Assert.Contains("\"" + key + "\"", saved);
        Assert.NotNull(CursorManager.singleton);
        Assert.Equal(KeyCode.Space, GameInputManager.controls.jump.key);

        FPSDisplay fps = GameDebugger.singleton.GetComponent<FPSDisplay>();
        Assert.False(fps.enabled);
        Do("key Comma");
        Assert.True(fps.enabled);
        // Comma is released between presses, so the second key command is a new press that turns
        // the display back off.
        Do("release Comma");
        Do("key Comma");
        Assert.False(fps.enabled);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void IntroEndsTwoSecondsAfterTheLogoAnimationOrAtEscape() {
        Start();
        // With the logo clip plus 1.9 s the intro is still running; 0.2 s more puts it at 2.1 s,
        // past the two-second mark.
        Engine.Run(Scenes.logoClipLength + 1.9f);
        Assert.Equal("Intro", Scene);
        Engine.Run(0.2f);
        Assert.Equal("MultiplayerMenu", Scene);

        ToMenu();
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void EachButtonOpensItsScreenAndTheMenuKeepsOneCanvasManagerAndOneMusicPlaying() {
        ToMenu();
        Assert.Equal("Host Game", Find<MultiplayerMenu>().hostGame.text);
        foreach (var (button, scene) in new[] { ("Options", "Options"), ("Loadouts", "LoadoutMenu"), ("HostGame", "HostGameScene"), ("JoinGame", "GameBrowserScene") }) {
            Do("click MultiplayerMenu." + button);
            Assert.Equal(scene, Scene);
            // The menu is reloaded straight through the scene manager, and one frame lets the load
            // finish before the next button.
            SceneManager.LoadScene("MultiplayerMenu");
            Engine.Frame();
        }
        Engine.Frame();
        // After four reloads there must still be only one CanvasCreator and one playing menu music
        // source.
        Assert.Single(Object.FindObjectsOfType<CanvasCreator>());
        Assert.True(Object.FindObjectsOfType<AudioDontDestroyOnLoad>().Single().GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ATypedNameIsKeptAndSavedAtQuitAndAnEmptyOneKeepsTheOld() {
        ToMenu();
        Assert.Equal("UnnamedPlayer", Find<MultiplayerMenu>().playerNameInput.text);
        Do("type MultiplayerMenu.playerNameInput Ana");
        Assert.Equal("Ana", PlayerData.playerName);
        // Typing nothing leaves the field empty, and the saved name stays "Ana".
        Do("type MultiplayerMenu.playerNameInput");
        Do("click MultiplayerMenu.HostGame");
        Assert.Equal("Ana", PlayerData.playerName);

        SceneManager.LoadScene("MultiplayerMenu");
        Engine.Frame();
        // The second ToMenu boots again, so the name read back is the one saved at quit.
        Assert.False(Commands.Run("click MultiplayerMenu.QuitGame"));
        ToMenu();
        Assert.Equal("Ana", Find<MultiplayerMenu>().playerNameInput.text);
    }

    [Fact]
    public void TutorialStartsSinglePlayerAndTheMapLoadDropsTheMenuMusic() {
        ToMenu();
        Do("click MultiplayerMenu.StartTutorial");
        Assert.True(BoltNetwork.IsSinglePlayer);
        Assert.Equal("Tutorial", Scene);
        Assert.True(AudioDontDestroyOnLoad.instance == null);
        Assert.NotNull(CanvasCreator.singleton.loadingCanvas);
    }
}
