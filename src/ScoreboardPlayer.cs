/*
 * Fills one scoreboard row from a PlayerManager's networked state and keeps it current. StartThis
 * must be called after playerManager is assigned. It links the manager back to this row; writes
 * the name, latency, self marker and team look; wires hover callbacks on the first three loadout
 * cards to the game HUD's card description; and subscribes to state changes for latency, kills,
 * deaths and score. OnDestroy removes those subscriptions, but only while the entity is still
 * attached.
 */
using UnityEngine;
using UnityEngine.UI;
using Bolt;

public class ScoreboardPlayer : MonoBehaviour
{
    [Header("Fields")]
    public Text playerName;
    public Text kills;
    public Text deaths;
    public Text assists;
    public Text latencyField;
    public Image characterPortrait;
    public Image selfIndicator;
    public Image backdropImage;
    public Image deadIndicator;
    public GameObject loadout;
    public CardGUI[] cardsGUI;

    [System.NonSerialized]
    public PlayerManager playerManager;

    public void StartThis()
    {
        SetDead(false);
        playerManager.scoreboardPlayer = this;

        playerName.text = playerManager.playerName;
        SetLatency(playerManager.state.latency);
        SetMine(playerManager.isMine);
        UpdateTeam();

        // Exactly three card slots are wired, so cardsGUI needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            cardsGUI[i].pointerEnterCallback = OnPointerEnteredLoadoutCard;
            cardsGUI[i].pointerExitCallback = OnPointerExitLoadoutCard;
        }

        playerManager.state.AddCallback("latency", latencyChanged);
        playerManager.state.AddCallback("kills", killsChanged);
        playerManager.state.AddCallback("deaths", deathsChanged);
        playerManager.state.AddCallback("score", scoreChanged);
    }

    public void UpdateTeam()
    {
        if (GameModeBase.singleton.hasTeams)
        {
            backdropImage.color = AuxiliarMethods.GetTeamColor(playerManager.playerTeam);
            // In team modes the loadout is visible only for allies. Without teams, neither the
            // colour nor the loadout changes here.
            loadout.SetActive(playerManager.isAllyToMe());
        }
    }

    public void SetCharacter(CharacterBase character)
    {
        // The portrait comes from the character's ID, and the three cards come from the first
        // three selected card IDs in its token.
        characterPortrait.sprite = TeleportBrawlData.CharactersData.characters[character.characterID].characterPortrait;
        for (int i = 0; i < 3; i++)
        {
            cardsGUI[i].SetCard(character.attachedToken.selectedCardsID[i]);
        }
    }

    void OnDestroy()
    {
        if (playerManager != null)
        {
            // Callbacks are removed only from attached state; a detached entity's state is not
            // touched.
            if (playerManager.entity.isAttached)
            {
                playerManager.state.RemoveCallback("latency", latencyChanged);
                playerManager.state.RemoveCallback("kills", killsChanged);
                playerManager.state.RemoveCallback("deaths", deathsChanged);
                playerManager.state.RemoveCallback("score", scoreChanged);
            }
        }
    }

    public void SetLatency(int latency)
    {
        // The host's latency is shown as text rather than a number.
        if (latency == PlayerManager.lantecyIsHost)
        {
            latencyField.text = "Host";
            latencyField.color = Color.green;
        }
        else
        {
            latencyField.text = latency.ToString();

            // Example thresholds: 99 ms shows green, 100 shows yellow, and 250 or more shows red.
            if (latency < 100)
            {
                latencyField.color = Color.green;
            }
            else if (latency < 250)
            {
                latencyField.color = Color.yellow;
            }
            else
            {
                latencyField.color = Color.red;
            }
        }
    }

    public void SetMine(bool v)
    {
        selfIndicator.gameObject.SetActive(v);
    }

    void latencyChanged()
    {
        SetLatency(playerManager.state.latency);
    }

    void killsChanged()
    {
        this.kills.text = playerManager.state.kills.ToString();
    }

    void deathsChanged()
    {
        this.deaths.text = playerManager.state.deaths.ToString();
    }

    void scoreChanged()
    {
        // The score value is written into the field named assists.
        this.assists.text = playerManager.state.score.ToString();
    }

    public void SetDead(bool v)
    {
        deadIndicator.gameObject.SetActive(v);
    }

    void OnPointerEnteredLoadoutCard(CardGUI card)
    {
        GameHUD.singleton.ShowCardDescription(card.cardData);
    }

    void OnPointerExitLoadoutCard(CardGUI card)
    {
        GameHUD.singleton.HideCardDescription();
    }
}
