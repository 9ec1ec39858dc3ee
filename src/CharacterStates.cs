/// <summary>
/// Shared values for ICharacterBase.ExtraState.
/// </summary>
public static class CharacterStates
{
    public enum ExtraState
    {
        // The sniper reads 3 as a full set of rings and, unlike 0-2, it also turns the ultimate
        // animation off (C_Sniper.RingsAvailableChanged); his ultimate's buff writes it on removal.
        falling = 3
    }
}
