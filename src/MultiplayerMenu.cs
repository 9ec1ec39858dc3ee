/*
 * Main menu. On Awake it makes sure a canvas manager exists, shows the stored player name and
 * fills the localized button labels. Buttons load scenes directly, and joining or hosting saves
 * the typed name first. The tutorial starts Bolt in single-player mode. The scene change only
 * happens later, in the BoltStartDone callback this GlobalEventListener receives.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UdpKit.Platform;
using Bolt;

public class MultiplayerMenu : GlobalEventListener {
    public const ushort defaultPort = 15937;

    public InputField playerNameInput;
    public GameObject canvasManagerPrefab;

    [Header("Text Fields")]
    public Text loadouts;
    public Text hostGame;
    public Text joinGame;
    public Text quit;
    public Text options;
    public Text tutorial;

    private void Awake() {
        if (CanvasCreator.singleton == null) {
            // The canvas manager prefab is only created when no CanvasCreator singleton is
            // registered, so returning to this menu does not make another one.
            Instantiate(canvasManagerPrefab);
        }

        // The input starts with the name already stored in PlayerData.
        playerNameInput.text = PlayerData.playerName;
        SetLocalization();
    }

    private void SetLocalization() {
        hostGame.text = Localization.menus.hostGame;
        joinGame.text = Localization.menus.joinGame;
        quit.text = Localization.menus.quit;
        options.text = Localization.menus.options;
        loadouts.text = Localization.menus.loadouts;
        tutorial.text = Localization.menus.tutorial;
    }

    public void JoinGame() {
        SetPlayerName();
        SceneManager.LoadScene("GameBrowserScene");
    }

    public void HostGame() {
        SetPlayerName();
        SceneManager.LoadScene("HostGameScene");
    }

    public void Options() {
        SceneManager.LoadScene("Options");
    }

    public void SurveyButton() {
        Application.OpenURL("https://www.surveymonkey.com/r/SURVEY_ID");
    }
    public void QuitGame() {
        Application.Quit();
    }

    public void Loadouts() {
        SceneManager.LoadScene("LoadoutMenu");
    }

    public void SetPlayerName() {
        // Empty input leaves the stored name unchanged.
        if (playerNameInput.text.Length > 0) {
            PlayerData.playerName = playerNameInput.text;
        }
    }

    public void StartTutorial() {
        // Only starts Bolt. The tutorial scene is loaded once BoltStartDone fires.
        BoltLauncher.StartSinglePlayer();
    }


    public override void BoltStartDone() {
        // On the server, the host's player manager is created before the networked load of the
        // Tutorial scene.
        if (BoltNetwork.isServer) {
            Manager.CreatePlayerManagerForHost();
            BoltNetwork.LoadScene("Tutorial", new MapLoadToken());

        }
    }
}
