// Written by hand in place of the state interfaces and classes Bolt generates from the game's Bolt asset.
// Each property lives in the stand-in NetworkState (Get/Set by name, callbacks on change); triggers fire On<Name>.
using Bolt;
using UnityEngine;

/// <summary>
/// The properties are replicated values. The void methods are triggers, each paired with an
/// On-prefixed Action property of the same name: 17 triggers and 17 callbacks.
/// </summary>
public interface ICharacterBase : IState {
    Vector3 Position { get; set; }
    int HealthRemaining { get; set; }
    bool Dead { get; set; }
    bool Untouchable { get; set; }
    bool facingRight { get; set; }
    bool Running { get; set; }
    bool Falling { get; set; }
    bool showName { get; set; }
    bool unhide { get; set; }
    int skillBeingCast { get; set; }
    int ultimatePoints { get; set; }
    /// <summary>
    /// ExtraState, ExtraBool and ExtraFloat are one value of each type; this interface gives them
    /// no further meaning.
    /// </summary>
    int ExtraState { get; set; }
    bool ExtraBool { get; set; }
    float ExtraFloat { get; set; }
    /// <summary>
    /// Each name here is also the string that CharacterBaseState passes to FireTrigger, so renaming
    /// one means changing both.
    /// </summary>
    void A0(); void A1(); void A2(); void A3(); void S0(); void S1(); void S2(); void S3();
    void Jumped(); void Jumped2(); void DieAir(); void DieLand(); void Hurt(); void Stunned();
    void ForceRemoveAllBuffs(); void StopAnimations(); void SpawnAnim();
    /// <summary>
    /// These are settable Action properties, not events. Assigning with = replaces any earlier
    /// handler, while += combines with it.
    /// </summary>
    System.Action OnA0 { get; set; } System.Action OnA1 { get; set; } System.Action OnA2 { get; set; } System.Action OnA3 { get; set; }
    System.Action OnS0 { get; set; } System.Action OnS1 { get; set; } System.Action OnS2 { get; set; } System.Action OnS3 { get; set; }
    System.Action OnJumped { get; set; } System.Action OnJumped2 { get; set; } System.Action OnDieAir { get; set; } System.Action OnDieLand { get; set; }
    System.Action OnHurt { get; set; } System.Action OnStunned { get; set; } System.Action OnForceRemoveAllBuffs { get; set; }
    System.Action OnStopAnimations { get; set; } System.Action OnSpawnAnim { get; set; }
}

/// <summary>
/// Every value property reads and writes through Get&lt;T&gt; and Set, using a string key spelled
/// exactly like the property. The key, not the C# name, identifies the value, so renaming a
/// property leaves its key unchanged unless the string is edited too.
/// </summary>
public class CharacterBaseState : NetworkState, ICharacterBase {
    public Vector3 Position { get => Get<Vector3>("Position"); set => Set("Position", value); }
    /// <summary>
    /// Get&lt;int&gt; must ask for the same type that Set stores under "HealthRemaining". Each
    /// getter here matches its setter's type for its own key.
    /// </summary>
    public int HealthRemaining { get => Get<int>("HealthRemaining"); set => Set("HealthRemaining", value); }
    public bool Dead { get => Get<bool>("Dead"); set => Set("Dead", value); }
    public bool Untouchable { get => Get<bool>("Untouchable"); set => Set("Untouchable", value); }
    public bool facingRight { get => Get<bool>("facingRight"); set => Set("facingRight", value); }
    public bool Running { get => Get<bool>("Running"); set => Set("Running", value); }
    public bool Falling { get => Get<bool>("Falling"); set => Set("Falling", value); }
    public bool showName { get => Get<bool>("showName"); set => Set("showName", value); }
    public bool unhide { get => Get<bool>("unhide"); set => Set("unhide", value); }
    public int skillBeingCast { get => Get<int>("skillBeingCast"); set => Set("skillBeingCast", value); }
    public int ultimatePoints { get => Get<int>("ultimatePoints"); set => Set("ultimatePoints", value); }
    public int ExtraState { get => Get<int>("ExtraState"); set => Set("ExtraState", value); }
    public bool ExtraBool { get => Get<bool>("ExtraBool"); set => Set("ExtraBool", value); }
    public float ExtraFloat { get => Get<float>("ExtraFloat"); set => Set("ExtraFloat", value); }
    /// <summary>
    /// The callbacks are ordinary auto-properties outside the keyed storage. They never go through
    /// Set, and each is null until code assigns it.
    /// </summary>
    public System.Action OnA0 { get; set; } public System.Action OnA1 { get; set; } public System.Action OnA2 { get; set; } public System.Action OnA3 { get; set; }
    public System.Action OnS0 { get; set; } public System.Action OnS1 { get; set; } public System.Action OnS2 { get; set; } public System.Action OnS3 { get; set; }
    public System.Action OnJumped { get; set; } public System.Action OnJumped2 { get; set; } public System.Action OnDieAir { get; set; } public System.Action OnDieLand { get; set; }
    public System.Action OnHurt { get; set; } public System.Action OnStunned { get; set; } public System.Action OnForceRemoveAllBuffs { get; set; }
    public System.Action OnStopAnimations { get; set; } public System.Action OnSpawnAnim { get; set; }
    /// <summary>
    /// The callback property is read only when the trigger method runs, so a handler assigned after
    /// setup is still the one passed to FireTrigger along with the name.
    /// </summary>
    public void A0() => FireTrigger("A0", OnA0);
    public void A1() => FireTrigger("A1", OnA1);
    public void A2() => FireTrigger("A2", OnA2);
    public void A3() => FireTrigger("A3", OnA3);
    public void S0() => FireTrigger("S0", OnS0);
    public void S1() => FireTrigger("S1", OnS1);
    public void S2() => FireTrigger("S2", OnS2);
    public void S3() => FireTrigger("S3", OnS3);
    public void Jumped() => FireTrigger("Jumped", OnJumped);
    public void Jumped2() => FireTrigger("Jumped2", OnJumped2);
    public void DieAir() => FireTrigger("DieAir", OnDieAir);
    public void DieLand() => FireTrigger("DieLand", OnDieLand);
    public void Hurt() => FireTrigger("Hurt", OnHurt);
    public void Stunned() => FireTrigger("Stunned", OnStunned);
    public void ForceRemoveAllBuffs() => FireTrigger("ForceRemoveAllBuffs", OnForceRemoveAllBuffs);
    public void StopAnimations() => FireTrigger("StopAnimations", OnStopAnimations);
    public void SpawnAnim() => FireTrigger("SpawnAnim", OnSpawnAnim);
}

/// <summary>
/// Per-player values: every member is an int except the selection token.
/// </summary>
public interface IPlayerManager : IState {
    int playerStatus { get; set; }
    int playerTeam { get; set; }
    int latency { get; set; }
    int talkingChannel { get; set; }
    int tempCharacterSelection { get; set; }
    int score { get; set; }
    int kills { get; set; }
    int deaths { get; set; }
    /// <summary>
    /// Stored as an IProtocolToken reference through the same keyed Get and Set as the ints.
    /// </summary>
    IProtocolToken characterSelectionToken { get; set; }
}

/// <summary>
/// Same keyed pattern as CharacterBaseState, but with no triggers, so there is no FireTrigger call
/// and no On callback here.
/// </summary>
public class PlayerManagerState : NetworkState, IPlayerManager {
    public int playerStatus { get => Get<int>("playerStatus"); set => Set("playerStatus", value); }
    public int playerTeam { get => Get<int>("playerTeam"); set => Set("playerTeam", value); }
    public int latency { get => Get<int>("latency"); set => Set("latency", value); }
    public int talkingChannel { get => Get<int>("talkingChannel"); set => Set("talkingChannel", value); }
    public int tempCharacterSelection { get => Get<int>("tempCharacterSelection"); set => Set("tempCharacterSelection", value); }
    public int score { get => Get<int>("score"); set => Set("score", value); }
    public int kills { get => Get<int>("kills"); set => Set("kills", value); }
    public int deaths { get => Get<int>("deaths"); set => Set("deaths", value); }
    public IProtocolToken characterSelectionToken { get => Get<IProtocolToken>("characterSelectionToken"); set => Set("characterSelectionToken", value); }
}

public interface ILobbyManager : IState {
    /// <summary>
    /// The state holds just these two int ids.
    /// </summary>
    int gameModeIdSelected { get; set; }
    int mapIdSelected { get; set; }
}

public class LobbyManagerState : NetworkState, ILobbyManager {
    public int gameModeIdSelected { get => Get<int>("gameModeIdSelected"); set => Set("gameModeIdSelected", value); }
    public int mapIdSelected { get => Get<int>("mapIdSelected"); set => Set("mapIdSelected", value); }
}

/// <summary>
/// A position, an int owner, three float timers and one overtime flag, all kept as keyed values.
/// </summary>
public interface IPayloadBase : IState {
    Vector3 Position { get; set; }
    int CurrentOwner { get; set; }
    /// <summary>
    /// timer is lower-case here, while IAirshipBase uses Timer. Each key string follows its own
    /// property's spelling.
    /// </summary>
    float timer { get; set; }
    bool InOvertime { get; set; }
    float OvertimeStockTimer { get; set; }
    float OverTimer { get; set; }
}

/// <summary>
/// Every payload value, position included, goes through keyed Get and Set; this class defines no
/// triggers.
/// </summary>
public class PayloadBaseState : NetworkState, IPayloadBase {
    public Vector3 Position { get => Get<Vector3>("Position"); set => Set("Position", value); }
    public int CurrentOwner { get => Get<int>("CurrentOwner"); set => Set("CurrentOwner", value); }
    public float timer { get => Get<float>("timer"); set => Set("timer", value); }
    public bool InOvertime { get => Get<bool>("InOvertime"); set => Set("InOvertime", value); }
    public float OvertimeStockTimer { get => Get<float>("OvertimeStockTimer"); set => Set("OvertimeStockTimer", value); }
    public float OverTimer { get => Get<float>("OverTimer"); set => Set("OverTimer", value); }
}

/// <summary>
/// One float timer per team, plus an int owner and an int player count.
/// </summary>
public interface ICapturePointBase : IState {
    float CaptureTimerRed { get; set; }
    float CaptureTimerBlue { get; set; }
    int CurrentOwner { get; set; }
    int PlayersOnPoint { get; set; }
}

/// <summary>
/// Four keyed values and no triggers; each key is the property name as written.
/// </summary>
public class CapturePointBaseState : NetworkState, ICapturePointBase {
    public float CaptureTimerRed { get => Get<float>("CaptureTimerRed"); set => Set("CaptureTimerRed", value); }
    public float CaptureTimerBlue { get => Get<float>("CaptureTimerBlue"); set => Set("CaptureTimerBlue", value); }
    public int CurrentOwner { get => Get<int>("CurrentOwner"); set => Set("CurrentOwner", value); }
    public int PlayersOnPoint { get => Get<int>("PlayersOnPoint"); set => Set("PlayersOnPoint", value); }
}

public interface IAirshipBase : IState {
    Vector3 Position { get; set; }
    bool FaderStatus { get; set; }
    float Timer { get; set; }
    bool ParkedBottom { get; set; }
}

/// <summary>
/// FaderStatus and ParkedBottom are bools stored under their own names. Timer keeps its capital T
/// in both the property and the key.
/// </summary>
public class AirshipBaseState : NetworkState, IAirshipBase {
    public Vector3 Position { get => Get<Vector3>("Position"); set => Set("Position", value); }
    public bool FaderStatus { get => Get<bool>("FaderStatus"); set => Set("FaderStatus", value); }
    public float Timer { get => Get<float>("Timer"); set => Set("Timer", value); }
    public bool ParkedBottom { get => Get<bool>("ParkedBottom"); set => Set("ParkedBottom", value); }
}

public interface IElevatorState : IState {
    Vector3 Position { get; set; }
}

/// <summary>
/// Only Position is kept, under the key "Position".
/// </summary>
public class ElevatorState : NetworkState, IElevatorState {
    public Vector3 Position { get => Get<Vector3>("Position"); set => Set("Position", value); }
}

public interface ITrapsBase : IState {
    int trapState { get; set; }
}

/// <summary>
/// One int under the key "trapState"; this state has no triggers to fire.
/// </summary>
public class TrapsBaseState : NetworkState, ITrapsBase {
    public int trapState { get => Get<int>("trapState"); set => Set("trapState", value); }
}

public interface ITrapTriggerBase : IState {
    bool hasBeenUsed { get; set; }
}

/// <summary>
/// One bool under the key "hasBeenUsed".
/// </summary>
public class TrapTriggerBaseState : NetworkState, ITrapTriggerBase {
    public bool hasBeenUsed { get => Get<bool>("hasBeenUsed"); set => Set("hasBeenUsed", value); }
}

public interface IPowerUpSpawner : IState {
    int currentPowerUp { get; set; }
    bool spawning { get; set; }
}

/// <summary>
/// currentPowerUp is an int and spawning is a bool, each keyed by its own name.
/// </summary>
public class PowerUpSpawnerState : NetworkState, IPowerUpSpawner {
    public int currentPowerUp { get => Get<int>("currentPowerUp"); set => Set("currentPowerUp", value); }
    public bool spawning { get => Get<bool>("spawning"); set => Set("spawning", value); }
}
