/*
 * Blanks two tables and boots with an unknown saved language. The asserts show that boot falls
 * back to English, saves that choice and loads the tables again.
 */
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
