/*
 * Splits the loadout HUD into two tabs, character selection and loadout selection, after all of
 * the base HUD setup has run. Each tab button switches the view. The active tab's button becomes
 * non-interactable and only its panel stays active. The skill panel decoration is shown only while
 * the character tab is chosen by click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadoutSelectionHUDWithTabs : LoadoutSelectionHUD {
    [SerializeField]
    [Header("Tabs")]
    private GameObject[] _tabs = null;
    [SerializeField]
    private Button[] _tabsButtons = null;

    [Header("Other")]
    public GameObject SkillPanelDeco;

    /// <summary>
    /// The enum values double as indices into _tabs and _tabsButtons. Both arrays must follow this
    /// order and hold at least two entries.
    /// </summary>
    public enum tabs {
        characterSelection,
        loadoutSelection
    }

    protected override void Awake() {
        // Base setup runs first, then the tab listeners are attached.
        base.Awake();
        _tabsButtons[(int)tabs.characterSelection].onClick.AddListener(SelectCharacterSelectionTab);
        _tabsButtons[(int)tabs.loadoutSelection].onClick.AddListener(SelectLoadoutSelectionTab);

        // Opens on the character tab. Unlike the click handler, this call does not touch
        // SkillPanelDeco, so it keeps its scene state.
        SelectTab((int)tabs.characterSelection);
    }

    private void SelectCharacterSelectionTab() {
        SelectTab((int)tabs.characterSelection);
        SkillPanelDeco.SetActive(true);
    }
    private void SelectLoadoutSelectionTab() {
        SelectTab((int)tabs.loadoutSelection);
        SkillPanelDeco.SetActive(false);
    }

    private void SelectTab(int tabID) {
        for (int i = 0; i < _tabsButtons.Length; i++) {
            _tabsButtons[i].interactable = true;
        }
        // The current tab's button is disabled so it cannot be pressed again.
        _tabsButtons[tabID].interactable = false;
        for (int i = 0; i < _tabs.Length; i++) {
            _tabs[i].SetActive(false);
        }
        _tabs[tabID].SetActive(true);
    }
}
