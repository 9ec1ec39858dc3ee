using UnityEngine;

/// <summary>
/// Anything that can kill a character: a player's character (isCharacter, ID >= 0 is its player
/// ID) or a generic hazard from GenericKillers (negative ID). The kill feed reads the rest.
/// </summary>
public interface IKiller
{
    bool isCharacter { get; }
    string killFeedName { get; }
    Color killFeedColor { get; }
    Sprite killFeedPortraitImage { get; }

    void HasKilled(CharacterBase victim);
    string GetKillMessage(CharacterBase victim, int multiKillStreak, int killStreak);
    int GetKillerID();
}
