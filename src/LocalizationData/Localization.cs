/// <summary>
/// The current language's text tables, replaced together by LocalizationManager.LoadLanguage.
/// Until a language loads they are empty tables, so readers never meet a null table.
/// </summary>
public static class Localization
{
    public static LocalizationData.MenuLocalization menus = new LocalizationData.MenuLocalization();
    public static LocalizationData.GameLocalization game = new LocalizationData.GameLocalization();

    public static LocalizationData.CharacterLocalization swordsman = new LocalizationData.CharacterLocalization();
    public static LocalizationData.CharacterLocalization archer = new LocalizationData.CharacterLocalization();
    public static LocalizationData.CharacterLocalization assassin = new LocalizationData.CharacterLocalization();
    public static LocalizationData.CharacterLocalization shield = new LocalizationData.CharacterLocalization();
    public static LocalizationData.CharacterLocalization sniper = new LocalizationData.CharacterLocalization();
    public static LocalizationData.CharacterLocalization nightmare = new LocalizationData.CharacterLocalization();
}
