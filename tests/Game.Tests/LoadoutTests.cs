/*
 * Checks the loadout menu reached from the multiplayer menu: character selection and its skill
 * panel; making, renaming and deleting loadouts; and choosing cards for a slot. ToLoadouts boots
 * the game, opens the menu and keeps its LoadoutMenu in menu for the asserts. A second ToLoadouts
 * in a test boots again, so what is read then is what the menu saved.
 */
using System.Linq;
using Cards;
using TeleportBrawlData;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class LoadoutTests : MenuTest {
    LoadoutMenu menu;

    void ToLoadouts() {
        ToMenu();
        Do("click MultiplayerMenu.Loadouts");
        menu = Find<LoadoutMenu>();
    }

    [Fact]
    public void SelectingACharacterShowsItsInfoAndSkillsAndASkillDescriptionOnHover() {
        ToLoadouts();
        // The menu opens on character 0. Clicking option 1 swaps the name, description, sprite and
        // portrait to the archer's.
        Assert.Equal(Localization.swordsman.name, menu.characterNameText.text);
        Do("click CharacterSelectionOption[1].OnPointerClick");
        Assert.Equal(1, menu.selectedCharacterID);
        Assert.Equal(Localization.archer.name, menu.characterNameText.text);
        Assert.Equal(Localization.archer.description, menu.characterDescriptionText.text);
        CharacterBase archer = Resources.Load<GameObject>("Characters/Archer").GetComponent<CharacterBase>();
        Assert.Equal(archer.characterDefaultSprite, menu.characterImage.sprite);
        Assert.Equal(CharactersData.characters[1].characterPortrait, Find<CharacterSelectionOption>("CharacterSelectionOption[1]").iconImage.sprite);

        LoadoutSkillHUD[] huds = Object.FindObjectsOfType<LoadoutSkillHUD>();
        // There is one HUD per non-null main skill plus one for the ultimate. The first one,
        // highlighted in yellow, is a main skill and fills the description.
        Assert.Equal(archer.mainSkills.Count(s => s != null) + 1, huds.Length);
        SkillBase first = huds.Single(h => h.iconImage.color == Color.yellow).skillBase;
        Assert.Equal(first.skillName, menu.skillDescriptionHUD.skillName.text);
        Assert.False(first is UltimateBase);
        LoadoutSkillHUD ultimate = huds.Single(h => h.skillBase is UltimateBase);
        // The [n] index is counted in Commands.Live order rather than in huds' order, so the hover
        // reaches the ultimate's own HUD and turns it yellow.
        Do("click LoadoutSkillHUD[" + System.Array.IndexOf(Commands.Live().OfType<LoadoutSkillHUD>().ToArray(), ultimate) + "].OnPointerEnter");
        Assert.Equal(ultimate.skillBase.skillName, menu.skillDescriptionHUD.skillName.text);
        Assert.Equal(Color.yellow, ultimate.iconImage.color);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void LoadoutsAreMadeRenamedAndDeletedButTheDefaultIsLocked() {
        ToLoadouts();
        // On the default loadout, a card click, a delete and a rename all do nothing. The default
        // is not stored in PlayerData.loadout.
        Do("click CardGUI[0].OnPointerDown");
        Do("click LoadoutMenu.DeleteLoadout");
        Do("type LoadoutMenu.loadoutNameInputField Mine");
        Assert.False(menu.selectCardCanvas.gameObject.activeSelf);
        Assert.Equal(Localization.game.wordDefault, menu.selectedLoadout.loadoutData.name);
        Assert.Empty(PlayerData.loadout);

        // The first new loadout is renamed Rush and the second keeps the default new name. Rush
        // has id 1, since the default holds id 0.
        Do("click LoadoutMenu.NewLoadout");
        Do("type LoadoutMenu.loadoutNameInputField Rush");
        Do("click LoadoutMenu.NewLoadout");
        Assert.Equal(new[] { "Rush", Localization.game.wordNew }, PlayerData.loadout.Select(l => l.name));
        Do("click LoadoutGUIOption[Rush].OnPointerDown");
        Assert.Equal(1, menu.selectedLoadout.loadoutID);
        Assert.True(menu.deleteLoadoutButton.interactable);
        // Deleting Rush leaves only New and selects id 0 again, whose name field is locked.
        Do("click LoadoutMenu.DeleteLoadout");
        Assert.Equal(new[] { Localization.game.wordNew }, PlayerData.loadout.Select(l => l.name));
        Assert.Equal(0, menu.selectedLoadout.loadoutID);
        Assert.False(menu.loadoutNameInputField.interactable);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ACardSlotOffersTheCharactersFreeCardsByRarityAndBackSavesTheChoice() {
        ToLoadouts();
        Do("click CharacterSelectionOption[1].OnPointerClick");
        Do("click LoadoutMenu.NewLoadout");
        Do("click CardGUI[0].OnPointerDown");
        Transform holder = menu.selectCardCanvas.cardsHolder;
        // The first CardGUI in the holder is skipped; the rest are the offered cards.
        BaseCard[] offered() => holder.GetComponentsInChildren<CardGUI>().Skip(1).Select(c => c.cardData).ToArray();
        Assert.True(holder.GetChild(0).gameObject.activeSelf);
        BaseCard[] archers = CardsData.cards.Where(c => c.character == CharactersData.Characters.Archer).ToArray();
        // The offer is exactly the archer's cards. Because OrderBy is stable, being equal to its
        // rarity-sorted copy means the offer is already in rarity order.
        Assert.Equal(archers.OrderBy(c => c.cardID), offered().OrderBy(c => c.cardID));
        Assert.Equal(offered().OrderBy(c => c.rarity), offered());

        BaseCard chosen = offered()[0];
        Do("click CardGUI[" + chosen.name + "].OnPointerDown");
        Assert.False(menu.selectCardCanvas.gameObject.activeSelf);
        // A card placed in slot 0 is no longer offered for slot 1.
        Do("click CardGUI[1].OnPointerDown");
        Assert.DoesNotContain(chosen, offered());
        Do("click SelectCardCanvas.Abort");
        Assert.False(menu.selectCardCanvas.gameObject.activeSelf);
        Do("click LoadoutMenu.Back");
        Assert.Equal("MultiplayerMenu", Scene);

        ToLoadouts();
        PlayerData.LoadoutData saved = PlayerData.loadout.Single();
        Assert.Equal(CharactersData.Characters.Archer, saved.character);
        // -1 marks the two slots left empty. Back stored the choice, and the boot inside
        // ToLoadouts read it back.
        Assert.Equal(new[] { chosen.cardID, -1, -1 }, saved.cards);
        Assert.Empty(Engine.exceptions);
    }
}
