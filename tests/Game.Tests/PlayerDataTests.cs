/*
 * Checks the profile round trip: a first boot stores the default name as JSON in PlayerPrefs under
 * PlayerData, and values saved before a restart are read back.
 */
using TeleportBrawlData;
using UnityEngine;
using Xunit;

public class PlayerDataTests : GameTest {
    [Fact]
    public void BootWritesTheDefaultProfileAndARestartReadsTheSavedOne() {
        Start();
        Assert.Equal("UnnamedPlayer", PlayerData.playerName);
        Assert.Contains("\"playerName\":\"UnnamedPlayer\"", PlayerPrefs.GetString("PlayerData"));

        PlayerData.playerName = "Ana";
        PlayerData.loadout.Add(new PlayerData.LoadoutData("Rush", CharactersData.Characters.Archer));
        PlayerData.loadout[0].cards[1] = 4;
        PlayerData.SavePlayerData();

        Start();
        Assert.Equal("Ana", PlayerData.playerName);
        Assert.Equal("Rush", PlayerData.loadout[0].name);
        Assert.Equal(CharactersData.Characters.Archer, PlayerData.loadout[0].character);
        // Card slots left unset stay -1; only index 1 was changed.
        Assert.Equal(new[] { -1, 4, -1 }, PlayerData.loadout[0].cards);
        // Owned cards are sized to match the card catalogue.
        Assert.Equal(CardsData.cards.Length, PlayerData.ownedCards.Length);
    }
}
