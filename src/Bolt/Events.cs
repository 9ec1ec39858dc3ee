// Written by hand in place of the event classes Bolt generates from the game's Bolt asset.
// Global events go to GlobalEventListener.OnEvent, entity events to EntityEventListener<T>.OnEvent.
// Create overloads are exactly those the game calls; reliability defaults to ReliableOrdered.
using Bolt;
using UnityEngine;

// Global events
public class AttachBuffEvent : Bolt.Event {
    /// <summary>
    /// Create passes its GlobalTargets to the base Create&lt;T&gt; with ReliableOrdered fixed. The
    /// caller then fills the public fields on the instance it returns; several fields share one
    /// declaration.
    /// </summary>
    public BoltEntity buffTarget, buffOwner; public int buffTypeID, buffUniqueID;
    public static AttachBuffEvent Create(GlobalTargets targets) => Create<AttachBuffEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class ChangeSpawnLocationEvent : Bolt.Event {
    /// <summary>
    /// Both team positions and the int index travel in one event, so a receiver gets all three
    /// together.
    /// </summary>
    public Vector3 BlueSpawnPosition, RedSpawnPosition; public int WhichCheckPoint;
    public static ChangeSpawnLocationEvent Create(GlobalTargets targets) => Create<ChangeSpawnLocationEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class ChangeTeamEvent : Bolt.Event {
    public int team;
    public static ChangeTeamEvent Create(GlobalTargets targets) => Create<ChangeTeamEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class ChangeTempCharacterSelectionID : Bolt.Event {
    public int characterID;
    public static ChangeTempCharacterSelectionID Create(GlobalTargets targets) => Create<ChangeTempCharacterSelectionID>(targets, ReliabilityModes.ReliableOrdered);
}

public class ChatMessage : Bolt.Event {
    public NetworkId playerNetworkID; public string Message;
    public static ChatMessage Create(GlobalTargets targets) => Create<ChatMessage>(targets, ReliabilityModes.ReliableOrdered);
}

public class ChatTeamMessage : Bolt.Event {
    public NetworkId playerNetworkID; public string Message;
    public static ChatTeamMessage Create(GlobalTargets targets) => Create<ChatTeamMessage>(targets, ReliabilityModes.ReliableOrdered);
    /// <summary>
    /// The second overload sends to one BoltConnection instead of a GlobalTargets group. Both
    /// overloads fix ReliableOrdered.
    /// </summary>
    public static ChatTeamMessage Create(BoltConnection connection) => Create<ChatTeamMessage>(connection, ReliabilityModes.ReliableOrdered);
}

public class ChooseCharacterEvent : Bolt.Event {
    public IProtocolToken characterSelectionToken;
    /// <summary>
    /// Here the caller picks the reliability. The payload is one IProtocolToken reference rather
    /// than plain fields.
    /// </summary>
    public static ChooseCharacterEvent Create(GlobalTargets targets, ReliabilityModes reliability) => Create<ChooseCharacterEvent>(targets, reliability);
}

public class DissonanceEvents : Bolt.Event {
    public IProtocolToken DissonanceDataToken;
    /// <summary>
    /// Sent to a single connection with caller-chosen reliability, yet it still has its overload on
    /// GlobalEventListener, like the group-targeted events.
    /// </summary>
    public static DissonanceEvents Create(BoltConnection connection, ReliabilityModes reliability) => Create<DissonanceEvents>(connection, reliability);
}

public class GameModeMessage : Bolt.Event {
    public int messageID;
    public static GameModeMessage Create(GlobalTargets targets) => Create<GameModeMessage>(targets, ReliabilityModes.ReliableOrdered);
}

public class GameVictoryEvent : Bolt.Event {
    public int victoryTeam; public BoltEntity victoryPlayer;
    public static GameVictoryEvent Create(GlobalTargets targets) => Create<GameVictoryEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class HitConfirmEvent : Bolt.Event {
    /// <summary>
    /// No fields: the event's arrival is its whole content. The same holds for
    /// OpenChangeCharacterMenuEvent and SlowMotionTestEvent.
    /// </summary>
    public static HitConfirmEvent Create(BoltConnection connection, ReliabilityModes reliability) => Create<HitConfirmEvent>(connection, reliability);
}

public class IsTalkingEvent : Bolt.Event {
    /// <summary>
    /// isTalking is an int, not a bool, and the caller chooses the reliability on each Create.
    /// </summary>
    public int isTalking;
    public static IsTalkingEvent Create(GlobalTargets targets, ReliabilityModes reliability) => Create<IsTalkingEvent>(targets, reliability);
}

public class KillEvent : Bolt.Event {
    /// <summary>
    /// Five int fields are declared together; killer and victim are ints here, not BoltEntity
    /// references.
    /// </summary>
    public int killer, victim, serverFrame, multiKillStreak, killStreak;
    public static KillEvent Create(GlobalTargets targets) => Create<KillEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class MultikillMessageEvent : Bolt.Event {
    public int kills;
    /// <summary>
    /// Goes to one connection with caller-chosen reliability; kills is its only field.
    /// </summary>
    public static MultikillMessageEvent Create(BoltConnection connection, ReliabilityModes reliability) => Create<MultikillMessageEvent>(connection, reliability);
}

public class ObjectOwnerChangedEvent : Bolt.Event {
    /// <summary>
    /// The field Color has the same name as its type. C# accepts the declaration Color Color
    /// because a simple name that could mean either the field or the type is resolved by context.
    /// </summary>
    public int CurrentOwner, Type; public Color Color;
    public static ObjectOwnerChangedEvent Create(GlobalTargets targets) => Create<ObjectOwnerChangedEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class OpenChangeCharacterMenuEvent : Bolt.Event {
    public static OpenChangeCharacterMenuEvent Create(GlobalTargets targets) => Create<OpenChangeCharacterMenuEvent>(targets, ReliabilityModes.ReliableOrdered);
    /// <summary>
    /// Same pair of overloads as ChatTeamMessage: a GlobalTargets group or a single connection,
    /// both ReliableOrdered.
    /// </summary>
    public static OpenChangeCharacterMenuEvent Create(BoltConnection connection) => Create<OpenChangeCharacterMenuEvent>(connection, ReliabilityModes.ReliableOrdered);
}

public class RemoveBuffEvent : Bolt.Event {
    /// <summary>
    /// buffUniqueID has the same name and type as the field in AttachBuffEvent; buffRemoveReason is
    /// a plain int.
    /// </summary>
    public BoltEntity buffTarget; public int buffUniqueID, buffRemoveReason;
    public static RemoveBuffEvent Create(GlobalTargets targets) => Create<RemoveBuffEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class RemoveProjectileEvent : Bolt.Event {
    /// <summary>
    /// projectileUniqueID has the same name and type as the field in both CreateProjectile entity
    /// events below.
    /// </summary>
    public int projectileUniqueID, projectileRemoveReason;
    public static RemoveProjectileEvent Create(GlobalTargets targets) => Create<RemoveProjectileEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class RoundWinnerEvent : Bolt.Event {
    public int winnerID;
    public static RoundWinnerEvent Create(GlobalTargets targets) => Create<RoundWinnerEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class SelectTeamEvent : Bolt.Event {
    public int teamID;
    public static SelectTeamEvent Create(GlobalTargets targets) => Create<SelectTeamEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class SetPlayerStateEvent : Bolt.Event {
    public int state;
    /// <summary>
    /// The caller chooses the reliability; state is a plain int.
    /// </summary>
    public static SetPlayerStateEvent Create(GlobalTargets targets, ReliabilityModes reliability) => Create<SetPlayerStateEvent>(targets, reliability);
}

public class SkillCustomEventReliable : Bolt.Event {
    public BoltEntity character; public int skillID;
    /// <summary>
    /// The only overload targets one connection and fixes ReliableOrdered.
    /// </summary>
    public static SkillCustomEventReliable Create(BoltConnection connection) => Create<SkillCustomEventReliable>(connection, ReliabilityModes.ReliableOrdered);
}

public class SlowMotionTestEvent : Bolt.Event {
    public static SlowMotionTestEvent Create(GlobalTargets targets) => Create<SlowMotionTestEvent>(targets, ReliabilityModes.ReliableOrdered);
}

public class SystemMessage : Bolt.Event {
    /// <summary>
    /// The payload is a single string.
    /// </summary>
    public string message;
    public static SystemMessage Create(GlobalTargets targets) => Create<SystemMessage>(targets, ReliabilityModes.ReliableOrdered);
}

public class UpdatePointsEvent : Bolt.Event {
    /// <summary>
    /// Two ints: which team, and the amount.
    /// </summary>
    public int whichTeam, pointAmt;
    public static UpdatePointsEvent Create(GlobalTargets targets) => Create<UpdatePointsEvent>(targets, ReliabilityModes.ReliableOrdered);
}

// Entity events
public class CreateProjectileTargetEntityEvent : Bolt.Event {
    /// <summary>
    /// Create takes the entity the event is raised on and an EntityTargets choice. There is no
    /// reliability argument, unlike the global Create overloads above.
    /// </summary>
    public int projectileUniqueID, skillID; public Vector3 origin; public BoltEntity target;
    public static CreateProjectileTargetEntityEvent Create(BoltEntity entity, EntityTargets targets) => Create<CreateProjectileTargetEntityEvent>(entity, targets);
}

public class CreateProjectileTargetPositionEvent : Bolt.Event {
    /// <summary>
    /// Same fields as the entity-target version, except that target is a Vector3 position instead
    /// of a BoltEntity.
    /// </summary>
    public int projectileUniqueID, skillID; public Vector3 origin, target;
    public static CreateProjectileTargetPositionEvent Create(BoltEntity entity, EntityTargets targets) => Create<CreateProjectileTargetPositionEvent>(entity, targets);
}

public class CreateSkillEffectPosition : Bolt.Event {
    /// <summary>
    /// A skill id and a target position; there is no projectile id, unlike the two events above.
    /// </summary>
    public int skillID; public Vector3 targetPosition;
    public static CreateSkillEffectPosition Create(BoltEntity entity, EntityTargets targets) => Create<CreateSkillEffectPosition>(entity, targets);
}

public class PlayCustomSoundsEvent : Bolt.Event {
    /// <summary>
    /// The only field is an int sound id.
    /// </summary>
    public int soundID;
    public static PlayCustomSoundsEvent Create(BoltEntity entity, EntityTargets targets) => Create<PlayCustomSoundsEvent>(entity, targets);
}
