/// <summary>
/// Buff type IDs (indices into BuffData.buffType) for callers that pick a buff by value, for
/// CharacterBase.AddBuff(owner, id).
/// </summary>
public static class BuffController
{
    public static class buffType
    {
        // Read only by P_Sniper_GravityMine, whose skill no Sniper slot holds. Enemies get
        // B_Sniper_GravityUP, allies B_Sniper_HitSpeed.
        public const int roundGravityMineAlly = 37;
        public const int roundGravityMineEnemy = 15;
    }
}
