/*
 * Shows the loadout picker, either in a match or outside one, on top of LoadoutMenu. On Awake it
 * chooses between the select and back buttons, fills the ally slots with the local player's
 * teammates, and preselects the current character and the last loadout chosen. Each character
 * change pushes a temporary selection to PlayerManager.my. Select commits the loadout data and
 * tears the HUD down. An optional countdown compares a deadline in Bolt server time against
 * BoltNetwork.serverTime each frame.
 */
using BoltInternal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadoutSelectionHUD : LoadoutMenu {
    public static LoadoutSelectionHUD singleton;
    /// <summary>
    /// Static, so it keeps its value after the HUD is destroyed. The next instance's Awake passes
    /// it to SelectLoadout. It starts at 0 until Select is first called.
    /// </summary>
    private static int lastLoadoutSelectedID = 0;

    public LoadoutSelectionAllySelection[] allySelections;
    public GameObject selectButton;
    public GameObject backButton;
    public Text timerText;

    /// <summary>
    /// Absolute deadline in BoltNetwork.serverTime units. It is only read once SetTimerEndTime has
    /// enabled timerText.
    /// </summary>
    private float _endTime;

    public void Select() {
        // Commits the loadout data, remembers its ID for the next HUD, and then destroys the HUD,
        // in that order.
        PlayerManager.my.SetCharacterSelection(selectedLoadout.loadoutData);
        lastLoadoutSelectedID = selectedLoadout.loadoutID;
        DestroySelectionHUD();
    }

    public void DestroySelectionHUD() {
        // Destroys the parent object, so the whole HUD hierarchy goes, including this component.
        Destroy(transform.parent.gameObject);
    }

    protected override void Awake() {
        singleton = this;

        base.Awake();

        // The countdown stays hidden until SetTimerSeconds or SetTimerEndTime enables it. Update
        // only refreshes the text while it is enabled.
        timerText.enabled = false;

        //Set Back button / Select Button
        if (GameModeBase.singleton == null) {
            selectButton.SetActive(false);
            backButton.SetActive(true);
        } else {
            selectButton.SetActive(true);
            backButton.SetActive(false);
        }

        //Setting team selection
        for (int i = 0; i < allySelections.Length; i++) {
            // Every ally slot is hidden first, so slots beyond the number of teammates stay
            // hidden.
            allySelections[i].gameObject.SetActive(false);
        }
        //if there's a team with more than one player
        if (PlayerManager.my != null && Manager.singleton.hasTeams && Manager.singleton.PlayerManagerList_Teams[PlayerManager.my.playerTeam].Count > 1 &&
           Manager.singleton.PlayerManagerList_Teams[PlayerManager.my.playerTeam].Count < 1 + allySelections.Length) {
            //Set the all selections
            int j = 0;
            // This only runs when the team has more than one player and its teammates fit in the
            // slots. With 3 slots, a team of 3 fills slots 0 and 1, while a team of 4 fails the
            // check and shows none. j counts filled slots, separately from i.
            for (int i = 0; i < Manager.singleton.PlayerManagerList_Teams[PlayerManager.my.playerTeam].Count && j < allySelections.Length; i++) {
                PlayerManager player = Manager.singleton.PlayerManagerList_Teams[PlayerManager.my.playerTeam][i];
                // The local player is skipped, so after passing them j lags i by one.
                if (player != PlayerManager.my) {
                    allySelections[j].gameObject.SetActive(true);
                    allySelections[j].Set(player);
                    j++;
                }
            }
        }

        if (PlayerManager.my != null && PlayerManager.my.playerCharacter != null) {
            // Preselection only happens when the local player already has a character. The
            // character is selected first, and then the remembered loadout ID is applied.
            SelectCharacter(PlayerManager.my.playerCharacter.characterID);

            //select the last loadout played
            SelectLoadout(lastLoadoutSelectedID);
        }
    }

    protected override void SkillPointerEnter(LoadoutSkillHUD skillHud) {
        base.SkillPointerEnter(skillHud);
    }

    protected override void UpdateCharacterInfo() {
        characterNameText.text = selectedCharacterData.name;
        characterDescriptionText.text = selectedCharacterData.description;
        // The portrait is looked up by selectedCharacterID in CharactersData.characters, and the
        // same sprite goes to both images.
        characterImage.sprite = TeleportBrawlData.CharactersData.characters[selectedCharacterID].characterPortrait;
        loadoutCharacterImage.sprite = TeleportBrawlData.CharactersData.characters[selectedCharacterID].characterPortrait;

        SetSkillsHUD();
        SetLoadoutOptions();

        if (PlayerManager.my != null) {
            // Sends a provisional selection on every character change. This differs from Select,
            // which commits the loadout data.
            PlayerManager.my.SetTempCharacterSelection(selectedCharacterID);
        }
    }

    protected override void SetSkillDescription(LoadoutSkillHUD skillHud) {
        base.SetSkillDescription(skillHud);

        // After the base class fills the description, this HUD hides the cooldown and type rows.
        skillDescriptionHUD.cooldown.gameObject.SetActive(false);
        skillDescriptionHUD.type.gameObject.SetActive(false);
    }

    private void Update() {
        if (timerText != null && timerText.enabled) {
            // Remaining seconds, formatted with "0" so it rounds: 12.6 shows "13". Once the
            // deadline has passed the text stays at "0".
            float t = _endTime - BoltNetwork.serverTime;

            if (t > 0) {
                timerText.text = t.ToString("0");
            }
            else {
                timerText.text = "0";
            }
        }
    }

    public void SetTimerSeconds(float seconds) {
        // Turns a duration into an absolute deadline: a serverTime of 100 plus 30 seconds gives
        // 130.
        SetTimerEndTime(BoltNetwork.serverTime + seconds);
    }

    public void SetTimerEndTime(float endTime) {
        _endTime = endTime;
        // Enabling the text is what turns on the refresh in Update.
        timerText.enabled = true;
    }
}
