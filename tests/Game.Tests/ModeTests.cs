using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

public class ModeTests : NetTest {
    readonly ITestOutputHelper output;
    public ModeTests(ITestOutputHelper o) { output = o; }

    [Fact]
    public void Scratch() {
        Host();
        Do("choose Lobby.gameModeDropdown 6");
        Do("click Lobby.Ready");
        Do("wait 6");
        output.WriteLine(Scene + " " + GameModeBase.singleton);
        var el = Object.FindObjectOfType<Elevator>();
        for (int i = 0; i < 6; i++) { Do("wait 1"); output.WriteLine("elev " + el.transform.position + " " + Object.FindObjectsOfType<BackgroundEntity>().Length + " " + Object.FindObjectOfType<PreGameSpawnAreaBlock>().gameObject.layer); }
        output.WriteLine(Commands.Run("show") + "");
        output.WriteLine(string.Join("\n", Engine.exceptions.Select(e => e.ToString()).Take(3)));
    }
}
