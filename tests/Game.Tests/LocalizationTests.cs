using System.Linq;
using UnityEngine;
using Xunit;

public class LocalizationTests : GameTest {
    [Fact]
    public void TheEnglishTablesLoadAtBootAndAnUnknownLanguageFallsBackToEnglish() {
        PlayerPrefs.SetString("Language", "Klingon");
        PlayerPrefs.Save();
        Localization.menus = new LocalizationData.MenuLocalization();
        Localization.nightmare = new LocalizationData.CharacterLocalization();
        Start();
        Assert.Equal("English", LocalizationManager.currentLanguage);
        Assert.Equal("English", PlayerPrefs.GetString("Language"));
        Assert.Equal("Host Game", Localization.menus.hostGame);
        Assert.False(string.IsNullOrEmpty(Localization.nightmare.name));
        Assert.False(string.IsNullOrEmpty(Localization.game.wordDefault));
    }
}

public class CustomRandomTests {
    static int[] Draws(int seed) {
        CustomRandom r = new CustomRandom(seed);
        return Enumerable.Range(0, 20).Select(i => i % 2 == 0 ? r.Range(0, 1000) : (int)(r.Range(0f, 1f) * 1000)).ToArray();
    }

    [Fact]
    public void TheSameSeedGivesTheSameSequenceAndAnotherSeedAnother() {
        Assert.Equal(Draws(7), Draws(7));
        Assert.NotEqual(Draws(7), Draws(8));
        Assert.All(Draws(7), v => Assert.InRange(v, 0, 999));
    }
}
