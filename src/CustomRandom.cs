/// <summary>
/// Seeded xorshift32 generator. Unlike UnityEngine.Random or System.Random its sequence is fixed
/// by the seed alone, so every peer seeded with the same value draws the same numbers.
/// </summary>
public class CustomRandom
{
    private uint state;

    public CustomRandom(int seed)
    {
        // The odd multiplier spreads nearby seeds apart; xorshift must never hold 0.
        state = (uint)seed * 2654435761u ^ 0x6D2B79F5u;
        if (state == 0)
            state = 1;
    }

    private uint Next()
    {
        state ^= state << 13;
        state ^= state >> 17;
        state ^= state << 5;
        return state;
    }

    /// <summary>
    /// A float in [min, max).
    /// </summary>
    public float Range(float min, float max)
    {
        return min + (max - min) * ((Next() >> 8) / 16777216f);
    }

    /// <summary>
    /// An int in [min, max), max excluded as with UnityEngine.Random; min when max <= min.
    /// </summary>
    public int Range(int min, int max)
    {
        if (max <= min)
            return min;
        return (int)(min + Next() % (long)((long)max - min));
    }
}
