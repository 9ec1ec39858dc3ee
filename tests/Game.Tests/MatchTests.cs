using System.Linq;
using Bolt;
using Bolt.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// A match hosted from the lobby with remote players played by the loopback.
public abstract class MatchTest : NetTest {
    protected static GameModeBase Mode { get { return GameModeBase.singleton; } }
    protected static CharacterBase CharOf(string name) { return name == null ? PlayerManager.my.playerCharacter : PlayerOf(name).playerCharacter; }

    // Hosts, lets the remote players join and readies everyone in the given mode: the lobby loads the map.
    protected void HostMatch(int mode, params string[] peers) {
        Host();
        foreach (string p in peers) Peer.Run("connect " + p);
        Do("choose Lobby.gameModeDropdown " + mode);
        Do("click Lobby.Ready");
        foreach (string p in peers) Peer.Run("ready " + p);
        Do("wait 5.5");
        Assert.Equal(TeleportBrawlData.GameModesData.maps[TeleportBrawlData.GameModesData.gameModesList[mode].allowedMaps[0]], Scene);
    }

    // What a remote player's own SceneLoader does when the map is loaded: report finishedLoading.
    protected static void Loaded(params string[] peers) {
        foreach (string p in peers) {
            Peer.Run("loaded " + p);
        }
        Do("wait 1");
    }

    // A remote player's pick from its selection screen.
    protected static void Pick(string peer, int character) { Peer.Run("pick " + peer + " " + character); }

    // The host takes the offered loadout, each remote player picks the Assassin, then the countdown runs out.
    protected static void PickAll(params string[] peers) {
        Do("click LoadoutSelectionHUD.Select");
        foreach (string p in peers) Pick(p, 2);
        Until(() => Mode.roundPlaying);
    }

    // Frames until the condition holds (at most two minutes).
    protected static void Until(System.Func<bool> condition) {
        for (int i = 0; i < 7200 && !condition(); i++) Engine.Frame();
        Assert.True(condition());
    }

    protected static void Kill(CharacterBase victim, CharacterBase killer) { victim.DealDamage(killer, 1000, false); }

    // The music looping on the end screen.
    protected static string EndMusic(Component canvas) { return canvas.GetComponents<AudioSource>().Single(s => s.loop && s.isPlaying).clip.name; }

    protected static string[] Texts(Component root) { return root.GetComponentsInChildren<Text>().Where(t => t.enabled).Select(t => t.text).ToArray(); }
}

public class MatchTests : MatchTest {
    [Fact]
    public void EliminationMatchRunsFromTheLobbyThroughItsRoundsAndBack() {
        HostMatch(0, "Bob");
        Assert.IsType<EliminationMode>(Manager.singleton.GetComponent<GameModeBase>());
        Assert.Equal(new[] { "Hal", "Bob" }, GameHUD.singleton.scoreboardHolder.GetComponentsInChildren<ScoreboardPlayer>(true).Select(s => s.playerName.text));
        Assert.Equal("Waiting...", CanvasCreator.singleton.loadingCanvas.GetComponentInChildren<Text>().text);
        Assert.True(LoadoutSelectionHUD.singleton == null);
        Loaded("Bob");
        Assert.True(LoadoutSelectionHUD.singleton.timerText.enabled);
        Assert.Equal("60", LoadoutSelectionHUD.singleton.timerText.text);
        Assert.True(CanvasCreator.singleton.loadingCanvas == null);
        for (int round = 1; round <= 5; round++) {
            Do("click LoadoutSelectionHUD.Select");
            Pick("Bob", 2);
            Do("wait 1");
            Assert.True(GameHUD.singleton.countdownAnimator.gameObject.activeSelf);
            Assert.False(Mode.roundPlaying);
            Do("wait 5");
            Assert.True(Mode.roundPlaying);
            Assert.Equal(new[] { "3", "2", "1" }, GameHUD.singleton.countdownAnimator.firedTriggers.Skip(3 * round - 3));
            CharacterBase hal = CharOf(null), bob = CharOf("Bob");
            Assert.True(hal.entity.hasControl);
            Assert.Same(Peer.Connection("Bob"), bob.entity.controller);
            Kill(bob, hal);
            Assert.Equal(new[] { "Hal", "Bob" }, Texts(GameHUD.singleton.killInfoHolder).Take(2));
            Assert.Contains("Hal", Texts(GameHUD.singleton.centralKillHolder));
            Assert.Equal((round, round, 100 * round), (PlayerOf("Bob").state.deaths, PlayerManager.my.state.kills, PlayerManager.my.state.score));
            Assert.Equal(round, Got<KillEvent>("Bob").Count());
            Do("wait 6");
            Assert.Equal(new[] { round, 0 }, Mode.teamRoundsWon);
        }
        // The fifth round ends the match: the end screen, the victory loop, and the lobby 6 s of game time later.
        EliminationHUDCanvas canvas = Object.FindObjectOfType<EliminationHUDCanvas>();
        Assert.True(Mode.gameEnded);
        Assert.Contains("Team 1 won!", Texts(canvas));
        Assert.Equal("VictoryLoop", EndMusic(canvas));
        // Bob's game is told each step of the match: loaded, chosen, start, new round ... end.
        Assert.Equal("0 1 2 3 1 2 3 1 2 3 1 2 3 1 2 4", string.Join(" ", Got<GameModeMessage>("Bob").Select(m => m.messageID)));
        // A free-for-all end won by Bob shows the host its own result.
        canvas.GameEndFFA(new System.Collections.Generic.List<int> { PlayerOf("Bob").playerID });
        Assert.Contains("You Lost!", Texts(canvas));
        // The end runs at half speed.
        Do("wait 4");
        Assert.Equal("City Outskirts", Scene);
        Do("wait 8");
        Assert.Equal("Lobby", Scene);
        Assert.Equal(new[] { "Hal", "Bob" }, Rows);
        Assert.Equal((0, (int)PlayerManager.status.unready), (PlayerManager.my.state.kills, PlayerManager.my.state.playerStatus));
        Assert.True(GameModeBase.singleton == null && GameHUD.singleton == null);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void HudShowsScoreboardCharacterHudMenuBannersAndTheSpectatorView() {
        HostMatch(0, "Bob", "Cal", "Dan");
        Peer.Run("ping Bob 180");
        Loaded("Bob", "Cal", "Dan");
        // The teammate's provisional pick shows tinted, its confirmed pick plain.
        LoadoutSelectionAllySelection ally = LoadoutSelectionHUD.singleton.allySelections[0];
        Assert.Equal("Cal", ally.allyNameText.text);
        Assert.False(ally.characterPortrait.enabled || LoadoutSelectionHUD.singleton.allySelections[1].gameObject.activeSelf);
        ChangeTempCharacterSelectionID temp = ChangeTempCharacterSelectionID.Create(GlobalTargets.OnlyServer);
        temp.characterID = 1;
        Loopback.Raise(Peer.Connection("Cal"), temp);
        Assert.Equal((TeleportBrawlData.CharactersData.characters[1].characterPortrait, new Color(0.6f, 0.6f, 1, 1)), (ally.characterPortrait.sprite, ally.characterPortrait.color));
        Pick("Cal", 2);
        Assert.Equal((TeleportBrawlData.CharactersData.characters[2].characterPortrait, Color.white), (ally.characterPortrait.sprite, ally.characterPortrait.color));
        PickAll("Bob", "Cal", "Dan");
        CharacterBase hal = CharOf(null);

        // The character HUD: portrait, a separator every 10 health, five skills and the ultimate with their keys.
        GameCharacterHUD hud = GameCharacterHUD.singleton;
        Assert.True(hud.gameObject.activeInHierarchy);
        Assert.Same(hal.characterData.characterPortrait, hud.characterImage.sprite);
        Assert.Equal((hal.maxHealth - 1) / 10, hud.characterHealthBar.transform.childCount);
        Assert.Equal(new[] { "LMB", "RMB", "LShift", "Q", "E", "R" }, hud.skillsHuds.Select(h => h.inputText.text));
        Assert.Equal(hal.mainSkills.Concat(new SkillBase[] { hal.skillUltimate }), hud.skillsHuds.Select(h => h.skillBase));
        hud.skillsHuds[1].OnPointerEnter(null);
        Assert.Contains(hal.mainSkills[1].skillName, Texts(hud));
        hud.skillsHuds[1].OnPointerExit(null);
        Assert.DoesNotContain(hal.mainSkills[1].skillName, Texts(hud));

        // Teleport spends one of its two charges: one full pip of two, and the icon's cooldown runs
        // (its HUD here without the optional flare image).
        hud.skillsHuds[1].flareEffect = null;
        Transform pips = hud.skillsHuds[1].transform.Find("ChargeIcons");
        Engine.mousePosition = Camera.main.WorldToScreenPoint(hal.characterCenter + Vector2.right * 3);
        Key("Mouse1");
        Do("wait 0.5");
        Assert.Equal(new[] { true, false }, pips.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.Find("Fill").gameObject.activeSelf));
        Assert.InRange(hud.skillsHuds[1].cooldownOverlay.fillAmount, 0.01f, 0.99f);

        // The camera follows the character into its side of the map.
        Assert.Same(hal, DynamicCamera.singleton.targetCharacter);
        Assert.True(DynamicCamera.singleton.transform.position.x < -5);

        // Tab: names, latency, the portrait; allies' loadouts only.
        Do("key Tab");
        Assert.True(GameHUD.singleton.scoreboard.activeSelf);
        ScoreboardPlayer[] rows = GameHUD.singleton.scoreboardHolder.GetComponentsInChildren<ScoreboardPlayer>();
        Assert.Equal(new[] { "Hal", "Cal", "Bob", "Dan" }, rows.Select(r => r.playerName.text));
        Assert.Equal(("Host", "180"), (rows[0].latencyField.text, rows[2].latencyField.text));
        Assert.Equal(Color.yellow, rows[2].latencyField.color);
        Assert.Same(CharOf("Bob").characterData.characterPortrait, rows[2].characterPortrait.sprite);
        Assert.Equal(new[] { true, true, false, false }, rows.Select(r => r.loadout.activeSelf));
        Do("release Tab");
        Assert.False(GameHUD.singleton.scoreboard.activeSelf);

        // Escape: the menu, with the host's return to lobby; Resume closes it.
        Do("key Escape");
        Assert.True(GameHUD.singleton.gameMenu.activeSelf && GameHUD.singleton.returnToLobbyButton.activeSelf);
        Do("release Escape");
        Do("click GameHUD.Resume");
        Assert.False(GameHUD.singleton.gameMenu.activeSelf);

        // Killed: the HUD hides and, 2 s of the kill's slow motion later, the camera follows the living ally.
        Kill(hal, CharOf("Bob"));
        Assert.False(hud.gameObject.activeSelf);
        Assert.Equal("You have been killed!", GameHUD.singleton.centralKillHolder.GetComponentInChildren<KillInfoHudCentral>().killDescription.text);
        Do("wait 1");
        Assert.False(SpectatorController.singleton.activated);
        Do("wait 4");
        Assert.True(SpectatorController.singleton.activated);
        Assert.Same(CharOf("Cal"), DynamicCamera.singleton.targetCharacter);
        Assert.True(rows[0].deadIndicator.gameObject.activeSelf);

        // Two kills within 5 s: the second banner tells of a double kill; the scoreboard counts them.
        Kill(CharOf("Bob"), CharOf("Cal"));
        Kill(CharOf("Dan"), CharOf("Cal"));
        Assert.Equal("Double Kill!", GameHUD.singleton.centralKillHolder.GetComponentsInChildren<KillInfoHudCentral>().Last().killDescription.text);
        Assert.Equal(2, Got<MultikillMessageEvent>("Cal").Single().kills);
        Assert.Equal(("2", "200", "1"), (rows[1].kills.text, rows[1].assists.text, rows[0].deaths.text));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SelectionGivesNonChoosersTheirCurrentOrARandomLoadoutAndDropsBadPicks() {
        HostMatch(0, "Bob");
        Loaded("Bob");
        Pick("Bob", 99);
        Do("wait 1");
        Assert.Null(PlayerOf("Bob").characterSelectionToken);
        Do("wait 59.5");
        Assert.True(Mode.roundPlaying == false && LoadoutSelectionHUD.singleton == null);
        int[] ids = { CharOf(null).characterID, CharOf("Bob").characterID };
        Assert.All(ids, id => Assert.InRange(id, 0, TeleportBrawlData.CharactersData.characters.Length - 1));
        Do("wait 5");
        Kill(CharOf("Bob"), CharOf(null));
        Do("wait 66");
        Assert.Equal(1, Mode.teamRoundsWon[0]);
        Assert.Equal(ids, new[] { CharOf(null).characterID, CharOf("Bob").characterID });
        Assert.Empty(Engine.exceptions);
    }
}