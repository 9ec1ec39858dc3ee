using Bolt;
using Bolt.StandIn;
using TeleportBrawlData;
using UdpKit;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The characters on a match map, hosted here, with the remote player Bob on the loopback.
public class CharacterTests : GameTest {
    BoltConnection bob;
    CharacterBase me, his;

    // A Free For All match on "City Outskirts" as the game runs it on the host: both players load
    // the map, pick their loadouts, and the game mode spawns them and starts the round.
    void Match(CharactersData.Characters mine, CharactersData.Characters bobs, params int[] bobsCards) {
        Start();
        Object.Instantiate(Resources.Load<GameObject>("Menu/CanvasManager"));
        Scenes.MenuMusic();
        BoltLauncher.StartServer(new UdpEndPoint(UdpIPv4Address.Any, 15937));
        Manager.CreatePlayerManagerForHost();
        bob = Loopback.Connect(new ConnectToken { playerName = "Bob", password = "", gameVersion = GameData.gameVersion }).connection;
        Manager.CreatePlayerManagerForConnection(bob);
        BoltNetwork.LoadScene("City Outskirts", new MapLoadToken { gameModeID = 1 });
        var loaded = SetPlayerStateEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        loaded.state = (int)PlayerManager.status.finishedLoading;
        Loopback.Raise(bob, loaded);
        Engine.Run(1.5f);
        PlayerManager.my.SetCharacterSelection(new PlayerData.LoadoutData(mine));
        var pick = new PlayerData.LoadoutData(bobs);
        for (int i = 0; i < bobsCards.Length; i++) pick.cards[i] = bobsCards[i];
        var choose = ChooseCharacterEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        var token = new CharacterSelectionToken();
        token.SetToken(pick);
        choose.characterSelectionToken = token;
        Loopback.Raise(bob, choose);
        Engine.Run(8f);
        me = PlayerManager.my.playerCharacter;
        his = Manager.singleton.FindPlayerManagerByConnection(bob).playerCharacter;
    }

    [Fact]
    public void SwordsmanSpawns() {
        Match(CharactersData.Characters.Swordsman, CharactersData.Characters.Swordsman);
        Assert.Empty(Engine.exceptions);
        Assert.True(GameModeBase.singleton.roundPlaying);
        Assert.Equal(100, me.healthRemaining);
        Assert.Equal(100, his.healthRemaining);
    }
}
