using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Splits the loadout screen into two tabs; _tabs and _tabsButtons must follow the order of the
/// tabs enum.
/// </summary>
public class LoadoutSelectionHUDWithTabs : LoadoutSelectionHUD {
    [SerializeField]
    [Header("Tabs")]
    private GameObject[] _tabs = null;
    [SerializeField]
    private Button[] _tabsButtons = null;

    [Header("Other")]
    public GameObject SkillPanelDeco;

    public enum tabs {
        characterSelection,
        loadoutSelection
    }

    protected override void Awake() {
        base.Awake();
        _tabsButtons[0].onClick.AddListener(SelectCharacterSelectionTab);
        _tabsButtons[1].onClick.AddListener(SelectLoadoutSelectionTab);

        // Uses SelectTab directly, so SkillPanelDeco keeps its scene state until a tab button is
        // clicked.
        SelectTab(0);
    }

    private void SelectCharacterSelectionTab() {
        SelectTab(0);
        SkillPanelDeco.SetActive(true);
    }
    private void SelectLoadoutSelectionTab() {
        SelectTab(1);
        SkillPanelDeco.SetActive(false);
    }

    /// <summary>
    /// The chosen tab's button is made non-interactable to mark it as current; tabID must be valid
    /// for both arrays.
    /// </summary>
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
}
