/*
 * Card picker for one character. CreateSelectCardCanvas instantiates the prefab from Resources.
 * Awake hides the canvas and adds a "no card" entry as the first child of cardsHolder. Set
 * rebuilds the list from the player's owned cards for that character, minus the hidden ones,
 * sorted by rarity. Clicking a card passes its data to the selection callback. The abort button
 * only appears with the overload that takes an abort callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cards;
using TeleportBrawlData;

public class SelectCardCanvas : MonoBehaviour {
    [Header("Fields")]
    public Transform cardsHolder;
    public Button abortButton;

    private CharactersData.Characters _targetCharacterCards;
    private List<CardGUI> _cards = new List<CardGUI>();
    /// <summary>
    /// This is the caller's list itself: each match found in IsInHiddenList removes an entry from
    /// it.
    /// </summary>
    private List<BaseCard> _hiddenCards;

    private System.Action<BaseCard> _selectedCardCallback;
    private System.Action _abortCardSelectionCallback;


    public static SelectCardCanvas CreateSelectCardCanvas() {
        GameObject selectCanvas = Resources.Load<GameObject>("Menu/LoadoutMenu/SelectCardCanvas");
        selectCanvas = Instantiate(selectCanvas);
        return selectCanvas.GetComponent<SelectCardCanvas>();
    }

    private void Awake() {
        // Starts inactive, and Set does not activate it.
        gameObject.SetActive(false);

        abortButton.onClick.AddListener(Abort);

        CardGUI noCardSelected = CardGUI.InstatiateCardGUI();
        // The entry is given a null card so it represents choosing no card.
        noCardSelected.SetCard(null);
        noCardSelected.transform.localScale = new Vector3(0.8f, 0.8f);
        noCardSelected.pointerDownCallback = CardSelected;
        // Parented first, so it stays at child index 0, which Set toggles through GetChild(0).
        // Card entries are appended after it.
        noCardSelected.transform.SetParent(cardsHolder);
    }

    public void Set(CharactersData.Characters character, List<BaseCard> hiddenCards, bool ableToSelectNone, System.Action<BaseCard> selectedCardCallback, System.Action abortCardSelectionCallback) {
        // The abort callback and button are applied after the inner Set, because that Set hides
        // the abort button.
        Set(character, hiddenCards, ableToSelectNone, selectedCardCallback);
        _abortCardSelectionCallback = abortCardSelectionCallback;
        abortButton.gameObject.SetActive(true);
    }

    public void Set(CharactersData.Characters character, List<BaseCard> hiddenCards, bool ableToSelectNone, System.Action<BaseCard> selectedCardCallback) {
        // Clear only destroys entries in _cards, so the "no card" entry survives.
        Clear();

        cardsHolder.GetChild(0).gameObject.SetActive(ableToSelectNone);
        abortButton.gameObject.SetActive(false);

        _targetCharacterCards = character;
        _hiddenCards = hiddenCards;
        _selectedCardCallback = selectedCardCallback;

        for (int i = 0; i < PlayerData.ownedCards.Length; i++) {
            // ownedCards holds IDs into CardsData.cards. A duplicated ID produces duplicate
            // entries, and each hidden entry removes only one of them.
            BaseCard card = CardsData.cards[PlayerData.ownedCards[i]];

            // IsInHiddenList is only reached for the target character's cards, so hidden entries
            // for other characters are never consumed. For example, owning two copies of a card
            // with one listed as hidden shows one copy.
            if (card.character == _targetCharacterCards && !IsInHiddenList(card)) {

                CardGUI cardGui = CardGUI.InstatiateCardGUI();
                cardGui.SetCard(card);

                cardGui.transform.localScale = new Vector3(0.8f, 0.8f);
                cardGui.pointerDownCallback = CardSelected;

                _cards.Add(cardGui);
            }
        }

        // Sorted before parenting, so sibling order follows ascending rarity. List.Sort is not
        // stable, so cards of equal rarity can come in any order.
        SortByRarity();

        for (int i = 0; i < _cards.Count; i++) {
            _cards[i].transform.SetParent(cardsHolder);
        }
    }

    public void Clear() {
        for (int i = 0; i < _cards.Count; i++) {
            Destroy(_cards[i].gameObject);
        }
        _cards.Clear();
    }

    private void Abort() {
        if (_abortCardSelectionCallback != null) {
            _abortCardSelectionCallback();
        }
    }

    private bool IsInHiddenList(BaseCard checkingCard) {
        if (_hiddenCards != null) {
            for (int i = 0; i < _hiddenCards.Count; i++) {
                if (checkingCard == _hiddenCards[i]) {
                    // The match is consumed so one hidden entry hides only one copy. The field is
                    // set to null once the list is empty, which skips the loop on later checks.
                    _hiddenCards.RemoveAt(i);

                    if (_hiddenCards.Count == 0) {
                        _hiddenCards = null;
                    }

                    return true;
                }
            }
        }

        return false;
    }

    private void SortByRarity() {
        _cards.Sort((x, y) => x.cardData.rarity.CompareTo(y.cardData.rarity));
    }

    private void CardSelected(CardGUI sCard) {
        if (_selectedCardCallback != null) {
            // Passes the clicked entry's card data to the caller.
            _selectedCardCallback(sCard.cardData);
        }
    }
}
