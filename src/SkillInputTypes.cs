/// <summary>
/// Skill input types written to ICharacterCommandsInput.SkillInputType while a skill is cast. They
/// share the value space of CharacterBase.SkillInputType, where 1 and 6 start a skill.
/// </summary>
public enum CharacterSkillInputType
{
    Button = 2,          // CharacterBase.SkillInputType.hold: the button is still down
    DurationRelease = 3  // CharacterBase.SkillInputType.release: the button was let go
}

public enum SkillCancelType
{
    // Past CharacterBase.SkillInputType's range (0-6) so it is not taken for a start, hold or release.
    canceledSkillCast = 7,
    // A hold-and-drag skill starts its cast only once the drag has finished, so the command that
    // starts it (initialization) is the finished one: it carries the drag's start, not its end.
    finishedSkillCast = (int)CharacterBase.SkillInputType.initialization
}
