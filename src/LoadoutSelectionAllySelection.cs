/*
 * Shows a player's name and their chosen or tentative character portrait. Set stores the player
 * and subscribes UpdatePortrait to changes of two networked state properties, so the portrait
 * follows them; OnDestroy removes both callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using Bolt;
using TeleportBrawlData;

public class LoadoutSelectionAllySelection : MonoBehaviour
{
    public Image characterPortrait;
    public Text allyNameText;

    PlayerManager _targetPlayer;

    public void Set(PlayerManager playerM)
    {
        _targetPlayer = playerM;
        allyNameText.text = playerM.playerName;
        UpdatePortrait();

        playerM.state.AddCallback("characterSelectionToken", UpdatePortrait);
        playerM.state.AddCallback("tempCharacterSelection", UpdatePortrait);
    }

    void UpdatePortrait()
    {
        // A confirmed selection token takes priority and shows in full colour. Otherwise a
        // non-negative tempCharacterSelection shows tinted, with red and green scaled to 0.6. With
        // neither, the portrait is hidden.
        if (_targetPlayer.characterSelectionToken != null)
        {
            characterPortrait.enabled = true;
            characterPortrait.sprite = CharactersData.characters[_targetPlayer.characterSelectionToken.characterID].characterPortrait;
            characterPortrait.color = Color.white;
        }
        else if (_targetPlayer.tempCharacterSelection >= 0)
        {
            characterPortrait.enabled = true;
            characterPortrait.sprite = CharactersData.characters[_targetPlayer.tempCharacterSelection].characterPortrait;
            characterPortrait.color = new Color(0.6f, 0.6f, 1, 1);
        }
        else
        {
            characterPortrait.enabled = false;
        }
    }

    void OnDestroy()
    {
        // Unsubscribes only if Set ran, since _targetPlayer stays null otherwise.
        if (_targetPlayer != null)
        {
            _targetPlayer.state.RemoveCallback("characterSelectionToken", UpdatePortrait);
            _targetPlayer.state.RemoveCallback("tempCharacterSelection", UpdatePortrait);
        }
    }
}
