/*
 * Drives the loadout editing screen. Awake builds the card picker canvas, five skill HUDs, one
 * ultimate HUD, three card slots and one picker option per character, then selects character 0.
 * Selecting a character spawns a hidden copy of its prefab to read its sprite and skills, then
 * rebuilds the skill HUDs and the loadout list. The first row of that list is a built-in default
 * loadout whose cards, name and deletion are locked. Name and card edits are written straight into
 * the PlayerData loadout entries, and Back saves PlayerData before returning to the multiplayer
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using TeleportBrawlData;

public class LoadoutMenu : MonoBehaviour
{
    [Header("Fields")]
    public Text characterNameText;
    public Text characterDescriptionText;
    public Image characterImage;
    public Image loadoutCharacterImage;
    public Transform charactersSelectionHolder;
    public Transform skillsHolder;
    public Transform loadoutCardsHolder;
    public RectTransform loadoutOptionHolder;
    public SkillDescriptionHud skillDescriptionHUD;
    public Button deleteLoadoutButton;
    public InputField loadoutNameInputField;

    [NonSerialized]
    public SelectCardCanvas selectCardCanvas;

    [Header("Prefabs")]
    public GameObject characterSelectionOptionPrefab;
    public GameObject skillHUDPrefab;
    public GameObject ultimateHUDPrefab;
    public GameObject loadoutGUIOptionPrefab;

    [Header("Text Localized Fields")]
    public Text newLoadoutText;
    public Text deleteLoadoutText;
    public Text backText;

    [Header("Config")]
    public Color characterSelectedColor = Color.blue;

    /// <summary>
    /// -1 means no character is selected yet; SelectCharacter checks for it to skip cleanup on the
    /// first selection.
    /// </summary>
    int _selectedCharacterID = -1;
    /// <summary>
    /// A hidden instance of the selected character's prefab, parented under this menu and read for
    /// the character's sprite and skills; it is destroyed when another character is chosen.
    /// </summary>
    protected CharacterBase selectedCharacterObject;
    LoadoutGUIOption _selectedLoadout;
    LoadoutSkillHUD _selectedSkillDescription;

    CharacterSelectionOption[] characterSelectionOptions;
    LoadoutSkillHUD[] characterSkillHUDs;
    LoadoutSkillHUD characterUltimateHUD;
    List<LoadoutGUIOption> loadoutOptions = new List<LoadoutGUIOption>();
    CardGUI[] loadoutCards;
    /// <summary>
    /// Layout measurements read once in Awake. The list holder's height starts at the top padding
    /// and grows by item height plus spacing for each row.
    /// </summary>
    float loadoutGUIItemHeight;
    float loadoutGUISpacing;
    float loadoutInitialPadding;
    /// <summary>
    /// The card slot being changed while the card picker is open.
    /// </summary>
    CardGUI changingCard;


    public int selectedCharacterID
    {
        get
        {
            return _selectedCharacterID;
        }
    }

    public CharactersData.CharData selectedCharacterData
    {
        get
        {
            // Indexes CharactersData.characters with the selected ID, so it must not be read while
            // the ID is still -1.
            return CharactersData.characters[_selectedCharacterID];
        }
    }

    public CharactersData.Characters selecterCharacterEnum
    {
        get
        {
            // The cast assumes that character indices match the enum's values.
            return (CharactersData.Characters)selectedCharacterID;
        }
    }

    public LoadoutGUIOption selectedLoadout
    {
        get
        {
            return _selectedLoadout;
        }
    }

    public LoadoutSkillHUD selectedSkillDescription
    {
        get
        {
            return _selectedSkillDescription;
        }
    }

    public void SelectCharacter(int characterID)
    {
        if (characterID != selectedCharacterID)
        {
            if (selectedCharacterID != -1)
            {
                // The old portrait is un-highlighted and its hidden character destroyed before the
                // new one is spawned.
                characterSelectionOptions[selectedCharacterID].iconImage.color = Color.white;
                Destroy(selectedCharacterObject.gameObject);
            }
            _selectedCharacterID = characterID;
            selectedCharacterObject = Instantiate(selectedCharacterData.characterPrefab).GetComponent<CharacterBase>();
            // Kept inactive so the spawned character is not shown or updated in the scene.
            selectedCharacterObject.gameObject.SetActive(false);
            selectedCharacterObject.transform.SetParent(gameObject.transform);
            characterSelectionOptions[selectedCharacterID].iconImage.color = characterSelectedColor;

            UpdateCharacterInfo();
        }
    }

    protected virtual void UpdateCharacterInfo()
    {
        characterNameText.text = selectedCharacterData.name;
        characterDescriptionText.text = selectedCharacterData.description;
        characterImage.sprite = selectedCharacterObject.characterDefaultSprite;
        characterImage.SetNativeSize();

        SetSkillsHUD();
        SetLoadoutOptions();
    }

    protected virtual void SetLocalization()
    {
        newLoadoutText.text = Localization.menus.newLoadout;
        deleteLoadoutText.text = Localization.menus.deleteLoadout;
        backText.text = Localization.menus.back;
    }

    protected virtual void Awake()
    {
        selectCardCanvas = SelectCardCanvas.CreateSelectCardCanvas();
        selectCardCanvas.transform.SetParent(transform.parent);
        selectCardCanvas.gameObject.SetActive(false);
        // Row height comes from the prefab's RectTransform, and spacing and top padding come from
        // the holder's VerticalLayoutGroup, so the holder's height can be computed without waiting
        // for a layout pass.
        loadoutGUIItemHeight = loadoutGUIOptionPrefab.GetComponent<RectTransform>().sizeDelta.y;
        loadoutGUISpacing = loadoutOptionHolder.gameObject.GetComponent<VerticalLayoutGroup>().spacing;
        loadoutInitialPadding = loadoutOptionHolder.gameObject.GetComponent<VerticalLayoutGroup>().padding.top;

        SetLocalization();

        // Five HUD slots, so a character may have at most five main skills.
        characterSkillHUDs = new LoadoutSkillHUD[5];
        for (int i = 0; i < characterSkillHUDs.Length; i++)
        {
            characterSkillHUDs[i] = Instantiate(skillHUDPrefab).GetComponent<LoadoutSkillHUD>();
        }

        characterUltimateHUD = Instantiate(ultimateHUDPrefab).GetComponent<LoadoutSkillHUD>();

        // Three card slots; a loadout's cards array must not be longer, because SelectLoadout
        // indexes loadoutCards with it.
        loadoutCards = new CardGUI[3];
        for (int i = 0; i < loadoutCards.Length; i++)
        {
            loadoutCards[i] = CardGUI.InstatiateCardGUI();
            loadoutCards[i].transform.SetParent(loadoutCardsHolder);
            // Scaled after parenting so each card shows at three quarters of its size in the
            // holder.
            loadoutCards[i].transform.localScale = new Vector2(0.75f, 0.75f);

            loadoutCards[i].SetCard(null);
        }
        SetSkillDescription(null);

        loadoutNameInputField.onValueChanged.AddListener(LoadoutNameChanged);
        SetCharacterSelectionOptions();

        // Selecting character 0 builds the skills and the loadout list, so the screen opens filled
        // in.
        SelectCharacter(0);
    }

    void SetCharacterSelectionOptions()
    {
        characterSelectionOptions = new CharacterSelectionOption[CharactersData.characters.Length];
        for (int i = 0; i < CharactersData.characters.Length; i++)
        {
            CharacterSelectionOption character = Instantiate(characterSelectionOptionPrefab).GetComponent<CharacterSelectionOption>();
            characterSelectionOptions[i] = character;
            character.Set(i, charactersSelectionHolder, SelectCharacter);
        }
    }

    protected void SetSkillsHUD()
    {
        if (selectedCharacterObject.skillUltimate != null)
        {
            characterUltimateHUD.Set(selectedCharacterObject.skillUltimate, skillsHolder, SkillPointerEnter, SkillPointerExit);
        }
        else
        {
            characterUltimateHUD.Unset();
        }

        for (int i = 0; i < selectedCharacterObject.mainSkills.Length; i++)
        {
            var skill = selectedCharacterObject.mainSkills[i];
            if (skill != null)
            {
                characterSkillHUDs[i].Set(skill, skillsHolder, SkillPointerEnter, SkillPointerExit);
            }
            else
            {
                characterSkillHUDs[i].Unset();
            }
        }

        // HUD slots past the character's skill count are unset. For example, a character with
        // three main skills leaves slots 3 and 4 empty.
        for (int i = selectedCharacterObject.mainSkills.Length; i < characterSkillHUDs.Length; i++)
        {
            characterSkillHUDs[i].Unset();
        }

        // The description is reset and then pointed at the first skill if its HUD is active, so no
        // description carries over from the previous character.
        SetSkillDescription(null);

        if (characterSkillHUDs[0].isSkillHudActive)
        {
            SetSkillDescription(characterSkillHUDs[0]);
        }
    }

    protected virtual void SetSkillDescription(LoadoutSkillHUD skillHud)
    {
        // The same HUD again does nothing. Otherwise the old icon returns to white, and the new
        // one turns yellow with its description shown, or the panel hides for null.
        if (selectedSkillDescription != skillHud)
        {
            if (selectedSkillDescription != null)
            {
                selectedSkillDescription.iconImage.color = Color.white;
            }

            _selectedSkillDescription = skillHud;
            if (skillHud == null)
            {
                skillDescriptionHUD.HideSkillDescription();
            }
            else
            {
                skillDescriptionHUD.ShowSkillDescription(skillHud.skillBase);
                skillHud.iconImage.color = Color.yellow;
            }
        }
    }

    protected void SetLoadoutOptions()
    {
        // Old rows are unparented before Destroy, which only takes effect at frame end, so they
        // are no longer in the holder while new rows are added.
        for (int i = 0; i < loadoutOptions.Count; i++)
        {
            loadoutOptions[i].transform.SetParent(null);
            Destroy(loadoutOptions[i].gameObject);
        }

        loadoutOptionHolder.sizeDelta = new Vector2(loadoutOptionHolder.sizeDelta.x, loadoutInitialPadding);

        loadoutOptions.Clear();
        CharactersData.Characters targetCharacter = (CharactersData.Characters)selectedCharacterID;
        List<PlayerData.LoadoutData> currentCharacterLoadoutList = PlayerData.loadout.FindAll(x => x.character == targetCharacter);
        // A fresh default loadout is inserted at index 0 and is not added to PlayerData.loadout,
        // so row 0 is always the default.
        currentCharacterLoadoutList.Insert(0, new PlayerData.LoadoutData(Localization.game.wordDefault, targetCharacter));

        for (int i = 0; i < currentCharacterLoadoutList.Count; i++)
        {
            LoadoutGUIOption loadoutOption = Instantiate(loadoutGUIOptionPrefab).GetComponent<LoadoutGUIOption>();
            loadoutOption.Set(currentCharacterLoadoutList[i], loadoutOptionHolder, LoadoutOptionPointerDown);
            loadoutOptions.Add(loadoutOption);

            float heightIncrease = loadoutGUIItemHeight + loadoutGUISpacing;
            // For example, with a top padding of 10, a row height of 40 and spacing of 5, three
            // rows give 10 + 3 × 45 = 145.
            loadoutOptionHolder.sizeDelta = new Vector2(loadoutOptionHolder.sizeDelta.x, loadoutOptionHolder.sizeDelta.y + heightIncrease);
        }

        SelectLoadout(loadoutOptions[0]);
    }

    protected void SelectLoadout(int id)
    {
        // An ID at or past the end of the list falls back to row 0, the default.
        if (id >= loadoutOptions.Count)
        {
            id = 0;
        }

        SelectLoadout(loadoutOptions[id]);
    }

    void SelectLoadout(LoadoutGUIOption loadoutOption)
    {
        if (selectedLoadout != null)
        {
            selectedLoadout.loadoutBackdropImage.color = Color.white;
        }

        _selectedLoadout = loadoutOption;
        // Row 0 is the default loadout: its card slots get no press callback, and delete and
        // rename are disabled.
        bool loadoutDefault = selectedLoadout.loadoutID == 0;
        selectedLoadout.loadoutBackdropImage.color = Color.yellow;

        for (int i = 0; i < selectedLoadout.loadoutData.cards.Length; i++)
        {
            int card = selectedLoadout.loadoutData.cards[i];

            if (loadoutDefault)
            {
                loadoutCards[i].pointerDownCallback = null;
            }
            else
            {
                loadoutCards[i].pointerDownCallback = LoadoutCardPointerDown;
            }

            // A negative card ID marks an empty slot; other values index CardsData.cards.
            if (card < 0)
            {
                loadoutCards[i].SetCard(null);
            }
            else
            {
                loadoutCards[i].SetCard(CardsData.cards[card]);
            }
        }

        if (deleteLoadoutButton != null)
        {
            deleteLoadoutButton.interactable = !loadoutDefault;
        }

        if (loadoutNameInputField != null)
        {
            loadoutNameInputField.interactable = !loadoutDefault;
            // Setting the text raises onValueChanged, so LoadoutNameChanged writes the same name
            // back. _selectedLoadout already points at the new row, so no other loadout is
            // renamed.
            loadoutNameInputField.text = selectedLoadout.loadoutData.name;
        }
    }

    public void NewLoadout()
    {
        PlayerData.LoadoutData loadoutData = new PlayerData.LoadoutData(selecterCharacterEnum);
        PlayerData.loadout.Add(loadoutData);

        LoadoutGUIOption loadoutOption = Instantiate(loadoutGUIOptionPrefab).GetComponent<LoadoutGUIOption>();
        loadoutOption.Set(loadoutData, loadoutOptionHolder, LoadoutOptionPointerDown);
        loadoutOptions.Add(loadoutOption);

        float heightIncrease = loadoutGUIItemHeight + loadoutGUISpacing;
        loadoutOptionHolder.sizeDelta = new Vector2(loadoutOptionHolder.sizeDelta.x, loadoutOptionHolder.sizeDelta.y + heightIncrease);

        SelectLoadout(loadoutOption);
    }

    public void DeleteLoadout()
    {
        LoadoutGUIOption loadoutOption = selectedLoadout;

        float heightDecrease = loadoutGUIItemHeight + loadoutGUISpacing;
        loadoutOptionHolder.sizeDelta = new Vector2(loadoutOptionHolder.sizeDelta.x, loadoutOptionHolder.sizeDelta.y - heightDecrease);

        // The sibling index is read before the row is unparented, because afterwards it would no
        // longer reflect the list position. The row above is then selected; for example, deleting
        // row 2 selects row 1.
        int loadoutID = loadoutOption.loadoutID;
        PlayerData.loadout.Remove(loadoutOption.loadoutData);
        loadoutOptions.Remove(loadoutOption);
        loadoutOption.transform.SetParent(null);
        Destroy(loadoutOption.gameObject);
        SelectLoadout(loadoutOptions[loadoutID - 1]);
    }

    public void Back()
    {
        PlayerData.SavePlayerData();
        SceneManager.LoadScene("MultiplayerMenu");
    }

    protected virtual void SkillPointerEnter(LoadoutSkillHUD skillHud)
    {
        // Hovering a skill switches the description to it, and it stays shown after the pointer
        // leaves.
        SetSkillDescription(skillHud);
    }

    void SkillPointerExit(LoadoutSkillHUD skillHud)
    {
    }

    void LoadoutNameChanged(string n)
    {
        // Renames the loadout entry itself as well as its row label.
        selectedLoadout.loadoutData.name = n;
        selectedLoadout.loadoutNameText.text = n;
    }

    void LoadoutOptionPointerDown(LoadoutGUIOption loadoutOption)
    {
        SelectLoadout(loadoutOption);
    }

    void LoadoutCardPointerDown(CardGUI cardGui)
    {
        // Remembered so that CardSelected knows which slot to update.
        changingCard = cardGui;

        // Collects the cards in the other, non-empty slots to pass to the picker; the slot being
        // changed is left out.
        List<Cards.BaseCard> selectedCards = new List<Cards.BaseCard>();
        for (int i = 0; i < loadoutCards.Length; i++)
        {
            if (cardGui != loadoutCards[i])
            {
                if (loadoutCards[i].cardData != null)
                {
                    selectedCards.Add(loadoutCards[i].cardData);
                }
            }
        }

        selectCardCanvas.Set(selecterCharacterEnum, selectedCards, true, CardSelected, CardSelectionAborted);
        selectCardCanvas.gameObject.SetActive(true);
    }

    void CardSelected(Cards.BaseCard sCard)
    {
        changingCard.SetCard(sCard);

        // The slot's sibling index under loadoutCardsHolder doubles as its index in the loadout's
        // cards array, so the third slot writes cards[2]. No card stores -1, the empty marker that
        // SelectLoadout checks for.
        selectedLoadout.loadoutData.cards[changingCard.transform.GetSiblingIndex()] = sCard != null ? sCard.cardID : -1;
        selectCardCanvas.gameObject.SetActive(false);
        changingCard = null;
    }

    void CardSelectionAborted()
    {
        changingCard = null;
        selectCardCanvas.gameObject.SetActive(false);
    }
}
