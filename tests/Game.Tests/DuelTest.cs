using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bolt;
using Bolt.StandIn;
using UdpKit;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Characters = TeleportBrawlData.CharactersData.Characters;

// A round on "City Outskirts" hosted here: the host plays with keys and mouse, the remote player
// Bob sends his commands through the loopback as his client would each network tick.
public abstract class DuelTest : GameTest {
    protected BoltConnection bob;
    protected CharacterBase me, his;
    protected string bobsInput = "";

    // Free For All (mode 1) unless a mode is given; with allies, Team Deathmatch with Bob on the host's team.
    protected void Match(Characters mine, Characters bobs, params int[] myCards) { Match(1, mine, myCards, bobs); }
    protected void Match(int mode, Characters mine, Characters bobs, params int[] myCards) { Match(mode, mine, myCards, bobs); }
    protected void Match(Characters mine, int[] myCards, Characters bobs, bool allies = false) { Match(allies ? 2 : 1, mine, myCards, bobs, null, allies); }

    // Both players load the map and pick their loadouts, then the game mode spawns the characters and starts the round.
    protected void Match(int mode, Characters mine, int[] myCards, Characters bobs, int[] bobsCards = null, bool allies = false) {
        Start();
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Menu/CanvasManager"));
        Scenes.MenuMusic();
        BoltLauncher.StartServer(new UdpEndPoint(UdpIPv4Address.Any, 15937));
        Manager.CreatePlayerManagerForHost();
        Peer.Run("connect Bob");
        bob = Peer.Connection("Bob");
        Manager.CreatePlayerManagerForConnection(bob);
        if (allies) Manager.singleton.FindPlayerManagerByConnection(bob).state.playerTeam = PlayerManager.my.state.playerTeam;
        BoltNetwork.LoadScene("City Outskirts", new MapLoadToken { gameModeID = mode });
        var loaded = SetPlayerStateEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        loaded.state = (int)PlayerManager.status.finishedLoading;
        Loopback.Raise(bob, loaded);
        Engine.Run(1.5f);
        var loadout = new PlayerData.LoadoutData(mine);
        (myCards ?? new int[0]).CopyTo(loadout.cards, 0);
        PlayerManager.my.SetCharacterSelection(loadout);
        Peer.Run("pick Bob " + (int)bobs + " " + string.Join(" ", bobsCards ?? new int[0]));
        Engine.Run(7f);
        me = PlayerManager.my.playerCharacter;
        his = Manager.singleton.FindPlayerManagerByConnection(bob).playerCharacter;
        Engine.FixedTick += SendBobsInput;
        Assert.True(GameModeBase.singleton.roundPlaying);
    }

    // The example's "peer input" parses the same pairs but cannot carry the bow's arrow token.
    void SendBobsInput() {
        if (his == null || his.entity.controller != bob) return;
        var cmd = CharacterCommands.Create();
        cmd.SkillInputID = -1;
        foreach (var pair in bobsInput.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            string[] kv = pair.Split('=');
            var p = typeof(ICharacterCommandsInput).GetProperty(kv[0]);
            if (kv[0] == "Token") cmd.Token = new ArcherArrowToken { arrowID = byte.Parse(kv[1]) };
            else if (p.PropertyType == typeof(Vector3)) p.SetValue(cmd, (Vector3)Point(kv[1]));
            else p.SetValue(cmd, Convert.ChangeType(kv[1], p.PropertyType, CultureInfo.InvariantCulture));
        }
        Loopback.QueueInput(bob, his.entity, cmd);
    }

    // Bob's command ("Field=value ..." of ICharacterCommandsInput, Token=n for the bow's arrow) for
    // one tick, or every tick for the given seconds; then he sends empty commands again.
    protected void Bob(string input, float seconds = 0) {
        bobsInput = input;
        Run(Math.Max(seconds, 1f / 60));
        bobsInput = "";
    }

    static Vector2 Point(string xy) {
        float[] v = xy.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        return new Vector2(v[0], v[1]);
    }
    protected static string At(Vector2 p) { return FormattableString.Invariant($"{p.x},{p.y}"); }

    // The side of Bob the host is on (a MovementX).
    protected int Side { get { return me.transform.position.x < his.transform.position.x ? -1 : 1; } }

    // Bob walks toward the host until he stands this far from him.
    protected void Approach(float distance) {
        for (int i = 0; i < 600 && Mathf.Abs(his.transform.position.x - me.transform.position.x) > distance; i++)
            Bob("MovementX=" + Side);
        Bob("", 0.1f);
    }

    // Frames for the given seconds, the pointer kept on the aim, the host's sounds heard by name.
    protected Func<Vector2> aim;
    protected List<string> heard = new List<string>();
    protected void Run(float seconds) {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++) {
            if (aim != null) Engine.mousePosition = Camera.main.WorldToScreenPoint(aim());
            Engine.Frame();
            AudioSource source = me?.effectsAudioSource;
            if (source?.lastOneShot != null) heard.Add(source.lastOneShot.name);
            if (source != null) source.lastOneShot = null;
        }
    }

    // The host presses keys together with the pointer on a world point, holds them and lets go.
    protected void Host(float seconds, Vector2 target, params KeyCode[] keys) {
        aim = () => target;
        foreach (KeyCode k in keys) Engine.Press(k);
        Run(seconds);
        foreach (KeyCode k in keys) Engine.Release(k);
        Run(1f / 60);
    }

    protected static void Aim(Vector2 at) { Engine.mousePosition = Camera.main.WorldToScreenPoint(at); }

    // As Host, with the pointer kept on the world point every frame (the camera follows the
    // pointer), or dragged from it to a second one.
    protected static void HostAims(KeyCode key, float seconds, Vector2 aim, Vector2? to = null) {
        Aim(aim);
        Engine.Press(key);
        Engine.Frame();
        for (float t = 0; t < seconds; t += Engine.frameStep) {
            Aim(to ?? aim);
            Engine.Frame();
        }
        Engine.Release(key);
        Engine.Frame();
    }

    protected static T Skill<T>(CharacterBase c) where T : SkillBase { return c.GetComponent<T>(); }

    // The skill in the host's HUD slot (0 mouse 0 ... 4 E).
    protected static SkillBase Slot(int i) { return GameCharacterHUD.singleton.skillsHuds[i].skillBase; }

    // Values rounded to three places, to compare several at once.
    protected static string F(params float[] v) { return string.Join(" ", v.Select(x => x.ToString("0.###", CultureInfo.InvariantCulture))); }

    public override void Dispose() {
        Engine.FixedTick -= SendBobsInput;
        base.Dispose();
    }

    protected static void NoFaults() { Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions)); }
}
