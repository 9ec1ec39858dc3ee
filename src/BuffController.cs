/// <summary>
/// Buff type IDs (indices into TeleportBrawlData.BuffData.buffType) for callers that pick a buff
/// by value, for CharacterBase.AddBuff(owner, id).
/// </summary>
public static class BuffController
{
    public static class buffType
    {
        // A gravity mine blast gives allies B_Sniper_HitSpeed's short speed-up and enemies
        // B_Sniper_GravityUP's heavier gravity.
        public const int roundGravityMineAlly = 37;
        public const int roundGravityMineEnemy = 15;
    }
}
