/*
 * Shows one card as a UI element. SetCard copies a card's art, name, description and a rarity
 * colour into the referenced Image and Text fields, or blanks them when it gets no card. The card
 * on display is kept in _cardData and is exposed read-only through cardData. Pointer enter, exit
 * and down events go to optional Action callbacks that the owner assigns, and each callback
 * receives this CardGUI, so tooltip and selection behaviour are handled outside this class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Cards;

public class CardGUI : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IPointerDownHandler{
    [Header("Fields")]
    public Image cardArtImage;
    public Image cardRarityIconImage;
    public Text cardNameText;
    public Text cardDescriptionText;

    private BaseCard _cardData;
    public BaseCard cardData{get{return _cardData;}}

    /// <summary>
    /// Loads the prefab from the Resources path Cards/CardGUI and instantiates a new copy on every
    /// call. The prefab must carry a CardGUI component.
    /// </summary>
    public static CardGUI InstatiateCardGUI(){
        GameObject cardGuiGO = GameObject.Instantiate(Resources.Load<GameObject>("Cards/CardGUI"));
        return cardGuiGO.GetComponent<CardGUI>();
    }

    
    /// <summary>
    /// Any negative ID, such as BaseCard's default of -1, clears the display. Any other value
    /// indexes the shared card list directly.
    /// </summary>
    public void SetCard(int targetCardID){
        SetCard(targetCardID < 0 ? null : TeleportBrawlData.CardsData.cards[targetCardID]);
    }
    public void SetCard(BaseCard targetCard){
        if(targetCard != null){
            _cardData = targetCard;
            cardArtImage.sprite = cardData.art;
            SetCardRarityIcon();
            cardNameText.text = cardData.name;
            cardDescriptionText.text = cardData.description;
            SetCardFieldsEnabled(true);
        }
        else{
            // Clearing also drops the stored card, so cardData reads null afterwards.
            _cardData = null;
            SetCardFieldsEnabled(false);
        }
    }

    /// <summary>
    /// The flag means hidden, so Hide(true) deactivates the object.
    /// </summary>
    public void Hide(bool v){
        this.gameObject.SetActive(!v);
    }

    /// <summary>
    /// The colour tints the existing icon image and does not swap its sprite.
    /// </summary>
    private void SetCardRarityIcon(){
        if(cardData.rarity == BaseCard.Rarity.common){
            cardRarityIconImage.color = Color.green;
        }
        else if(cardData.rarity == BaseCard.Rarity.rare){
            cardRarityIconImage.color = Color.cyan;
        }
        else if(cardData.rarity == BaseCard.Rarity.epic){
            cardRarityIconImage.color = Color.magenta;
        }
        else if(cardData.rarity == BaseCard.Rarity.legendary){
            cardRarityIconImage.color = Color.yellow;
        }
    }
    public void SetCardFieldsEnabled(bool v){
        cardArtImage.enabled = v;
        cardNameText.enabled = v;
        cardDescriptionText.enabled = v;
        cardRarityIconImage.enabled = v;
    }

    // Tooltip
    public Action<CardGUI> pointerEnterCallback;

    public Action<CardGUI> pointerExitCallback;

    /// <summary>
    /// A null callback is skipped, so a card with no callbacks hooked up ignores pointer events.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData){
         if (pointerEnterCallback != null){
            pointerEnterCallback(this);
         }
    }

    public void OnPointerExit(PointerEventData eventData){
         if (pointerExitCallback != null){
            pointerExitCallback(this);
         }
    }


    // Select Card
    public Action<CardGUI> pointerDownCallback;

    public void OnPointerDown(PointerEventData eventData)
    {
         if (pointerDownCallback != null){
            pointerDownCallback(this);
         }
    }
}
