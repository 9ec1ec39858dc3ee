/*
 * Holds a character ID plus a card array sized by CardsData.maxLoadoutCards, and moves it between
 * PlayerData loadouts, other tokens and Bolt packets. Every copy loop runs exactly maxLoadoutCards
 * times, so any source array must have at least that many entries.
 */
using UnityEngine;
using Bolt;
using UdpKit;
using TeleportBrawlData;

public class CharacterSelectionToken : Bolt.IProtocolToken
{
    public int characterID;
    public int[] selectedCardsID = new int[CardsData.maxLoadoutCards];

    public CharacterSelectionToken()
    {

    }

    public void SetToken(PlayerData.LoadoutData loadout)
    {
        characterID = (int)loadout.character;

        for (int i = 0; i < CardsData.maxLoadoutCards; i++)
        {
            selectedCardsID[i] = loadout.cards[i];
        }
    }

    public void SetToken(CharacterSelectionToken tok)
    {
        characterID = tok.characterID;

        for (int i = 0; i < CardsData.maxLoadoutCards; i++)
        {
            selectedCardsID[i] = tok.selectedCardsID[i];
        }
    }

    public PlayerData.LoadoutData GetLoadoutData()
    {
        PlayerData.LoadoutData loadout = new PlayerData.LoadoutData(characterID);

        for (int i = 0; i < CardsData.maxLoadoutCards; i++)
        {
            loadout.cards[i] = selectedCardsID[i];
        }

        return loadout;
    }

    public virtual void Write(UdpPacket packet)
    {
        // The wire layout is one int for the character, then maxLoadoutCards ints, so both ends
        // must agree on that constant.
        packet.WriteInt(characterID);
        for (int i = 0; i < CardsData.maxLoadoutCards; i++)
        {
            packet.WriteInt(selectedCardsID[i]);
        }
    }

    public virtual void Read(UdpPacket packet)
    {
        characterID = packet.ReadInt();
        // Reads into a fresh array and swaps it in afterward, so an array reference handed out
        // earlier keeps its old contents.
        int[] newSelectedCards = new int[CardsData.maxLoadoutCards];
        for (int i = 0; i < CardsData.maxLoadoutCards; i++)
        {
            newSelectedCards[i] = packet.ReadInt();
        }
        selectedCardsID = newSelectedCards;
    }

    /// <summary>
    /// Value comparison: false for null or a different character, otherwise true only when every
    /// card slot matches in order.
    /// </summary>
    public bool EqualsSelectionToken (CharacterSelectionToken cSelectionToken)
    {
        if(cSelectionToken == null)
        {
            return false;
        }

        if (characterID != cSelectionToken.characterID)
        {
            return false;
        }

        for (int i = 0; i < CardsData.maxLoadoutCards; i++)
        {
            if (selectedCardsID[i] != cSelectionToken.selectedCardsID[i])
            {
                return false;
            }
        }

        return true;
    }
}
