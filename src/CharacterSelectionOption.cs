/*
 * A clickable character portrait. It stays hidden from Awake until Set gives it a character index,
 * a parent and a callback. Set then shows that character's portrait, and a click passes the index
 * back through the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharacterSelectionOption : MonoBehaviour, IPointerClickHandler
{
    public Image iconImage;

    int _characterID;

    System.Action<int> _selectedCallback;

    public int characterID
    {
        get
        {
            return _characterID;
        }
    }

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Set(int charID, Transform optionsHolder, System.Action<int> selectedCallback)
    {
        _characterID = charID;
        _selectedCallback = selectedCallback;
        transform.SetParent(optionsHolder);
        transform.localScale = Vector3.one;
        // charID indexes CharactersData.characters directly, so it must be within that array's
        // bounds.
        iconImage.sprite = TeleportBrawlData.CharactersData.characters[charID].characterPortrait;

        gameObject.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _selectedCallback(characterID);
    }
}
