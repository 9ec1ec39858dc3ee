// Written by hand in place of the command and prefab ids Bolt generates from the game's Bolt asset.
using Bolt;
using UnityEngine;

/// <summary>
/// Create hands back this view. The caller fills these fields, and RootCommand, which InputData
/// implements, leads back to the CharacterCommands that owns it.
/// </summary>
public interface ICharacterCommandsInput : INetworkCommandData {
    int Jump { get; set; }
    int MovementX { get; set; }
    int MovementY { get; set; }
    int SkillInputID { get; set; }
    int SkillInputType { get; set; }
    BoltEntity SkillTargetEntity { get; set; }
    Vector3 SkillTargetPosition { get; set; }
    bool CustomInput { get; set; }
    IProtocolToken Token { get; set; }
}

/// <summary>
/// Reached only through CharacterCommands.Result. The instance is made with the command and never
/// swapped, since the property is get-only.
/// </summary>
public interface ICharacterCommandsResult {
    Vector3 Position { get; set; }
    float VelY { get; set; }
    Vector2 KnockbackSpeed { get; set; }
    int ExtraJumpsLeft { get; set; }
    int SkillID { get; set; }
    float SkillFrame { get; set; }
}

public class CharacterCommands : Bolt.Command {
    public ICharacterCommandsInput Input { get; }
    public ICharacterCommandsResult Result { get; } = new ResultData();

    /// <summary>
    /// Input is assigned here, not in an initializer, because InputData needs this, and a field
    /// initializer cannot refer to this.
    /// </summary>
    public CharacterCommands() { Input = new InputData(this); }

    /// <summary>
    /// Returns the input view, not the command. Code that needs the command itself goes through
    /// Input.RootCommand.
    /// </summary>
    public static ICharacterCommandsInput Create() => new CharacterCommands().Input;

    /// <summary>
    /// Private nested types, so outside code sees only the two interfaces.
    /// </summary>
    class InputData : ICharacterCommandsInput {
        readonly CharacterCommands command;
        public InputData(CharacterCommands command) { this.command = command; }
        public Bolt.Command RootCommand => command;
        public int Jump { get; set; }
        public int MovementX { get; set; }
        public int MovementY { get; set; }
        public int SkillInputID { get; set; }
        public int SkillInputType { get; set; }
        public BoltEntity SkillTargetEntity { get; set; }
        public Vector3 SkillTargetPosition { get; set; }
        public bool CustomInput { get; set; }
        public IProtocolToken Token { get; set; }
    }

    class ResultData : ICharacterCommandsResult {
        public Vector3 Position { get; set; }
        public float VelY { get; set; }
        public Vector2 KnockbackSpeed { get; set; }
        public int ExtraJumpsLeft { get; set; }
        public int SkillID { get; set; }
        public float SkillFrame { get; set; }
    }
}

public static class BoltPrefabs {
    /// <summary>
    /// Referenced by the spelling PlayeManager; the name string it carries is PlayerManager.
    /// </summary>
    public static readonly PrefabId PlayeManager = new PrefabId(1, "PlayerManager");
}
