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

// A round on "City Outskirts" as in CharacterTests: the host plays with keys and mouse, the remote
// player Bob sends his commands through the loopback every network tick.
public abstract class DuelTest : GameTest {
    protected BoltConnection bob;
    protected CharacterBase me, his;
    string bobsInput = "";

    // With allies, a Team Deathmatch round where Bob is on the host's team.
    protected void Match(Characters mine, int[] myCards, Characters bobs, bool allies = false) {
        Start();
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Menu/CanvasManager"));
        Scenes.MenuMusic();
        BoltLauncher.StartServer(new UdpEndPoint(UdpIPv4Address.Any, 15937));
        Manager.CreatePlayerManagerForHost();
        bob = Loopback.Connect(new ConnectToken { playerName = "Bob", password = "", gameVersion = GameData.gameVersion }).connection;
        Manager.CreatePlayerManagerForConnection(bob);
        if (allies) Manager.singleton.FindPlayerManagerByConnection(bob).state.playerTeam = PlayerManager.my.state.playerTeam;
        BoltNetwork.LoadScene("City Outskirts", new MapLoadToken { gameModeID = allies ? 2 : 1 });
        var loaded = SetPlayerStateEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        loaded.state = (int)PlayerManager.status.finishedLoading;
        Loopback.Raise(bob, loaded);
        Engine.Run(1.5f);
        var loadout = new PlayerData.LoadoutData(mine);
        (myCards ?? new int[0]).CopyTo(loadout.cards, 0);
        PlayerManager.my.SetCharacterSelection(loadout);
        var choose = ChooseCharacterEvent.Create(GlobalTargets.OnlyServer, ReliabilityModes.ReliableOrdered);
        var token = new CharacterSelectionToken();
        token.SetToken(new PlayerData.LoadoutData(bobs));
        choose.characterSelectionToken = token;
        Loopback.Raise(bob, choose);
        Engine.Run(7f);
        me = PlayerManager.my.playerCharacter;
        his = Manager.singleton.FindPlayerManagerByConnection(bob).playerCharacter;
        Engine.FixedTick += SendBobsInput;
        Assert.True(GameModeBase.singleton.roundPlaying);
    }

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
    // one tick or for the given seconds.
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

    public override void Dispose() {
        Engine.FixedTick -= SendBobsInput;
        base.Dispose();
    }

    protected static void NoFaults() { Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions)); }
}

// The host plays the Swordsman against Bob's Assassin, who stands to his right.
public class SwordsmanTests : DuelTest {
    static readonly Vector2 right = new Vector2(1, 0);

    [Fact]
    public void TheBasicAttackSwingsByInputAndGroundAndItsHitHurtsPushesAndConfirms() {
        Match(Characters.Swordsman, null, Characters.Assassin);
        Approach(1.2f);
        int hp = his.healthRemaining, points = me.state.ultimatePoints;
        float x = his.transform.position.x;
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.3f);
        Assert.Equal(hp - 9, his.healthRemaining);
        Assert.InRange(me.state.ultimatePoints, points + 4, points + 5);
        Assert.True(his.transform.position.x > x + 1);
        Assert.Equal(new[] { "LandedAttack", "ConfirmHit" }, heard);

        // Up with W, in the air, in the air with S; a blow that kills confirms the kill.
        Run(1f);
        heard.Clear();
        Host(0.05f, me.characterCenter + right, KeyCode.Mouse0, KeyCode.W);
        Assert.True(me.characterController.velY > 0);
        Run(1.5f);
        Host(0.05f, me.characterCenter, KeyCode.Space);
        Host(0.05f, me.characterCenter + right, KeyCode.Mouse0);
        Run(1.5f);
        Host(0.05f, me.characterCenter, KeyCode.Space);
        Host(0.05f, me.characterCenter + right, KeyCode.Mouse0, KeyCode.S);
        Run(1.5f);
        Assert.Equal(new[] { "UpAttack", "AirAttack", "DownAttack" }, heard.Where(h => h.EndsWith("Attack")));
        Approach(1.2f);
        his.DealDamage(his.healthRemaining - 5, GenericKillers.Killers.Trap);
        Host(0.05f, his.characterCenter, KeyCode.Mouse0);
        Run(0.3f);
        Assert.True(his.isDead);
        Assert.Equal("ConfirmKill", heard.Last());
        NoFaults();
    }

    [Fact]
    public void TheTeleportBlinksUntouchableUpToItsRangeStopsAtWallsAndHasTwoCharges() {
        Match(Characters.Swordsman, null, Characters.Assassin);
        var teleport = me.FindSkill<S_Teleport>();
        Vector2 from = me.characterCenter;
        Host(0.05f, from + 20 * right, KeyCode.Mouse1);
        Run(0.3f);
        Assert.True(me.isUntouchable);
        Assert.Equal(from, me.characterCenter);
        Run(0.5f);
        Assert.Equal(from.x + 9, me.characterCenter.x, 2);
        Assert.False(me.isUntouchable);
        Assert.Contains("Teleport", heard);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DelayedEffectDestory>(), e => e.name == "Teleport(Clone)");
        Host(0.05f, from + 30 * right, KeyCode.Mouse1);
        Run(0.8f);
        Assert.Equal(20 - me.characterCollider.bounds.extents.x, me.characterCenter.x, 2);
        Assert.True(teleport.isInCooldown && teleport.chargesLeft == 0);

        // Spent: the key does nothing until a charge comes back 5 seconds after the first use.
        Host(0.05f, from, KeyCode.Mouse1);
        Assert.Null(me.skillBeingCast);
        Run(3.5f);
        Assert.True(!teleport.isInCooldown && teleport.chargesLeft == 1);

        // A stun cuts the blink short and the Swordsman can be hit again.
        Vector2 at = me.characterCenter;
        Host(0.05f, from, KeyCode.Mouse1);
        Run(0.1f);
        me.AddBuff<B_BlockedStun>(his);
        Run(0.8f);
        Assert.Equal(at, me.characterCenter);
        Assert.False(me.isUntouchable);
        NoFaults();
    }

    [Theory]
    [InlineData(-1, 8)]
    [InlineData(3, 7)]
    public void TheDashGoesThroughInvulnerableHurtsWhatItCrossesAndAHitCutsTheCooldown(int card, int damage) {
        Match(Characters.Swordsman, new[] { card }, Characters.Assassin);
        var dash = me.FindSkill<S_Vortex>();
        Host(0.05f, his.characterCenter, KeyCode.D);
        int hp = his.healthRemaining, points = me.state.ultimatePoints;
        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        Assert.True(me.isInvulnerable);
        Run(0.5f);
        Assert.False(me.isInvulnerable);
        Assert.True(me.transform.position.x > his.transform.position.x + 1);
        Assert.Equal(hp - damage, his.healthRemaining);
        Assert.InRange(me.state.ultimatePoints, points + 3, points + 4);
        Assert.Equal(card == 3, his.FindBuff<B_BlockedStun>() != null);
        Assert.Equal(new[] { "Dash", "ConfirmHit" }, heard);
        Run(2.5f);
        Assert.True(dash.isInCooldown);
        Run(0.3f);
        Assert.False(dash.isInCooldown);

        // A dash that crosses nobody keeps its whole cooldown.
        Host(0.05f, his.characterCenter, KeyCode.LeftShift);
        Run(8.5f);
        Assert.True(dash.isInCooldown);
        Run(0.5f);
        Assert.False(dash.isInCooldown);
        NoFaults();
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(2)]
    public void ABlockedHitStunsTheAttackerOrWithTheCardStrengthensTheBlocker(int card) {
        Match(Characters.Swordsman, new[] { card }, Characters.Assassin);
        Approach(1.2f);
        Bob("SkillInputID=0 SkillInputType=1 MovementX=" + Side);
        Host(0.05f, his.characterCenter, KeyCode.Q);
        Run(0.3f);
        Assert.Equal(me.maxHealth, me.healthRemaining);
        Assert.Equal(card != 2, his.FindBuff<B_BlockedStun>() != null);
        Assert.Equal(card == 2, me.FindBuff<B_SwordsmanDmgBuff>() != null);
        Assert.Equal(card == 2 ? 1.25f : 1f, me.damageScaleModifier);
        Animator effect = me.FindSkill<S_Swordsman_Block>().blockAnimator;
        Assert.Same(me.transform, effect.transform.parent);
        Assert.Contains("HitRight", effect.firedTriggers);
        Assert.Equal("Blocked", heard.Last());

        // Death takes the damage buff off once.
        me.DealDamage(his, 999, false);
        Run(0.1f);
        Assert.Equal(1f, me.damageScaleModifier);
        NoFaults();
    }

    [Theory]
    [InlineData(-1, 60)]
    [InlineData(6, 42)]
    public void TheUltimateAimsThenSlashesThroughTheTargetInvulnerableAndTheCardGrowsItsDamage(int card, int damage) {
        Match(Characters.Swordsman, new[] { card }, Characters.Assassin);
        his.maxHealth = his.state.HealthRemaining = 200;
        me.AddUltimatePoints(me.ultimateMaxPoints);
        Run(0.1f);
        Host(0.05f, his.characterCenter, KeyCode.R);
        aim = () => his.characterCenter;
        Assert.IsType<S_Swordsman_Ultimate>(me.skillBeingCast);
        Assert.True(me.isInvulnerable && me.dontChargeUlt);
        Assert.True(me.GetComponent<C_Swordsman>().chargeAnim.GetBool("Ultimate"));
        Run(0.7f);
        Assert.Equal(200, his.healthRemaining);
        Run(4.2f);
        Assert.Null(me.skillBeingCast);
        Assert.Equal(200 - damage, his.healthRemaining);
        Assert.False(me.isInvulnerable || me.dontChargeUlt);
        Assert.Equal(card == 6 ? 3 : 5, heard.Count(h => h.StartsWith("Ultimate")));
        NoFaults();
    }

    [Fact]
    public void TheDoubleJumpAndTheSpawnShowTheirEffects() {
        Match(Characters.Swordsman, null, Characters.Assassin);
        Host(0.05f, me.characterCenter, KeyCode.Space);
        Run(0.2f);
        Assert.Null(me.transform.Find("DoubleJump(Clone)"));
        Host(0.05f, me.characterCenter, KeyCode.Space);
        Assert.NotNull(me.transform.Find("DoubleJump(Clone)"));
        me.DealDamage(his, 999, false);
        for (int i = 0; i < 1200 && me.isDead; i++) Run(1f / 60);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<DelayedEffectDestory>(), e => e.name == "TeleportDown(Clone)");
        NoFaults();
    }
}
