using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class TutorialTests : MatchTest {
    [Fact]
    public void TutorialGivesTheSwordsmanDummiesThatRefillAndAPortalBackToTheMenu() {
        ToMenu();
        // Jump rebound to K in Options: the hints name the player's keys.
        Do("click MultiplayerMenu.Options");
        Do("click OptionsMenu.SelectControlsTab");
        Do("click ControlsMenuButtonItem[Jump].ItemSelected");
        Key("K");
        Do("click OptionsMenu.BackButton");
        Do("click MultiplayerMenu.StartTutorial");
        Do("wait 2");
        Assert.Equal("Tutorial", Scene);
        Assert.True(BoltNetwork.IsSinglePlayer);
        TutorialGameMode mode = (TutorialGameMode)Mode;
        CharacterBase hal = CharOf(null);
        CharacterBase prefab = TeleportBrawlData.CharactersData.characters[0].characterPrefab.GetComponent<CharacterBase>();
        Assert.Equal(0, hal.characterID);
        Assert.Equal(prefab.ultimateMaxPoints / 3, hal.ultimateMaxPoints);
        Assert.Equal((1f, 1f), (hal.FindSkill<S_Swordsman_Block>().cooldownTime, hal.FindSkill<S_Teleport>().cooldownTime));
        Assert.Equal(new[] { "Press A and D to walk.", "Press K to jump." }, Texts(mode.tutorialWalkText.transform.parent).Take(2));
        Assert.Equal("Press Q to block an attack.", mode.tutorialBlockText.text);

        // With no lobby (as at a fresh start; the static outlives earlier tests' lobbies), G talks to
        // everyone and T finds no teams.
        Lobby.singleton = null;
        Do("key G");
        Do("wait 0.1");
        Assert.Equal(0, PlayerManager.my.talkingChannel);
        Do("release G");
        Do("key T");
        Do("wait 0.1");
        Assert.Equal(-1, PlayerManager.my.talkingChannel);
        Do("release T");

        // Three Assassins for the AI: the block trainer cannot be hurt and attacks on its own.
        CharacterBase[] dummies = Manager.singleton.AliveCharacters.Where(c => c.playerManager.isAI).ToArray();
        Assert.Equal(3, dummies.Length);
        Assert.All(dummies, d => Assert.Equal(2, d.characterID));
        CharacterBase trainer = dummies.Single(d => d.AIController is TutorialBlockAiController);
        Assert.True(trainer.isInvulnerable && trainer.isUntouchable);
        CharacterBase dummy = dummies.First(d => d != trainer);
        dummy.DealDamage(hal, dummy.maxHealth / 2 + 1, false);
        hal.DealDamage(dummy, 5, false);
        Do("wait 0.1");
        Assert.Equal((dummy.maxHealth, hal.maxHealth), (dummy.healthRemaining, hal.healthRemaining));

        // The stun a Swordsman's block gives: once it ends, the host controls the trainer again and it attacks.
        trainer.AddBuff<B_BlockedStun>(hal);
        Do("wait 0.1");
        Assert.False(trainer.entity.hasControl);
        Do("wait 0.5");
        Assert.True(trainer.entity.hasControl);
        Until(() => trainer.skillBeingCast is S_AssassinBasicAttack);

        // Walking right: the ultimate starts charging past its marker, and the portal quits to the menu.
        Assert.True(hal.dontChargeUlt);
        Do("key D");
        Until(() => hal.transform.position.x > mode.tutorialEnableUltimateChargePosition.position.x);
        Do("wait 0.1");
        Assert.False(hal.dontChargeUlt);
        Until(() => Scene == "MultiplayerMenu");
        Assert.False(BoltNetwork.isRunning);
        Assert.Empty(Engine.exceptions);
    }
}
