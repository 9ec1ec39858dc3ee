// Indices into a character's CharacterBase.customSounds; the character prefab's array order must
// match.

/// <summary>
/// Hit and kill confirms of the swordsman, same slots as the literals in S_Vortex.
/// </summary>
public enum CommonSounds
{
    confirmHit = 4,
    confirmKill = 7
}

/// <summary>
/// Swordsman slots around the confirms (4 and 7).
/// </summary>
public enum SwordsmanAttackSounds
{
    landedAttack = 0,
    upAttack = 1,
    airAttack = 2,
    downAttack = 3
}

public enum SwordsmanAbilitySounds
{
    teleport = 5,
    dash = 6,
    ultimate1 = 8,
    ultimate2 = 9
}

/// <summary>
/// Nightmare: the wraith form travel loop, between the form's start (5) and end (7) sounds.
/// </summary>
public enum Constants_Sounds_SFX
{
    DownPowerSlide = 6
}
