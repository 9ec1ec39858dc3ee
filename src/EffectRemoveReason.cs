/// <summary>
/// Buff remove reasons passed to BuffBase.DetachBuff(int) and read back from BuffBase.removeReason.
/// BuffBase itself uses 0 (duration over) and 1 (forced).
/// </summary>
public static class EffectRemoveReason
{
    public const int enoughDamageTaken = 2;
}
