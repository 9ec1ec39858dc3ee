/*
 * Keeps a fixed table of buff types, where each entry's array index is its numeric buff ID, and a
 * reverse map from type to ID. Initialize must run once before GetBuffID, because the map is null
 * until it is built. Inserting or reordering entries moves the ID of every later buff.
 */
using System;
using System.Collections.Generic;

namespace TeleportBrawlData
{
    /// <summary>
    /// One table entry: a buff Type together with its self-appliable flag.
    /// </summary>
    public struct buffInfo
    {
        public bool selfAppliable;
        public Type buffType;

        /// <summary>
        /// Private, so entries can only come from Create, whose constraint limits them to BuffBase
        /// types.
        /// </summary>
        private buffInfo(bool sAppliable,  Type bType)
        {
            selfAppliable = sAppliable;
            buffType = bType;
        }

        public static buffInfo Create<Buff>(bool sAppliable) where Buff : BuffBase
        {
            return new buffInfo(sAppliable, typeof(Buff));
        }
    }
	
	public static class BuffData
    {
        /// <summary>
        /// The index comments are the IDs; four entries (1, 8, 13, 24) are marked self-appliable.
        /// </summary>
        public static readonly buffInfo[] buffType = new buffInfo[]
        {
             /*  0*/buffInfo.Create<B_Assassin_ShadowMark>(false),
             /*  1*/buffInfo.Create<B_Assassin_ShadowMarkStun>(true),
             /*  2*/buffInfo.Create<B_OverdriveEndStun>(false),
             /*  3*/buffInfo.Create<B_Shield_Shield>(false),
             /*  4*/buffInfo.Create<B_ShieldProjectileSlow>(false),
             /*  5*/buffInfo.Create<B_SHIELD_ExplosionStun>(false),
             /*  6*/buffInfo.Create<B_SkillSilence>(false),
             /*  7*/buffInfo.Create<B_BlockedStun>(false),
             /*  8*/buffInfo.Create<B_Assassin_Invisible>(true),
             /*  9*/buffInfo.Create<B_Powerup_UltimateUp>(false),
             /* 10*/buffInfo.Create<B_GenericHurtBuff>(false),
             /* 11*/buffInfo.Create<B_Powerup_HealBuff>(false),
             /* 12*/buffInfo.Create<B_Assassin_ShadowSwitchSlow>(false),
			 /* 13*/buffInfo.Create<B_InvisDmgBuff>(true),
             /* 14*/buffInfo.Create<B_Sniper_GravitySlow>(false),
             /* 15*/buffInfo.Create<B_Sniper_GravityUP>(false),
             /* 16*/buffInfo.Create<B_Shield_Immolate>(false),
             /* 17*/buffInfo.Create<B_HellfireBlizzard>(false),
             /* 18*/buffInfo.Create<B_GhostArrowSlow>(false),
             /* 19*/buffInfo.Create<B_Powerup_LargeHealBuff>(false),
             /* 20*/buffInfo.Create<B_Shield_UltimateShield>(false),
             /* 21*/buffInfo.Create<B_UltimateEffect>(false),
             /* 22*/buffInfo.Create<B_Shield_OverdriveEndSlow>(false),
             /* 23*/buffInfo.Create<B_Shield_NormalShield>(false),
             /* 24*/buffInfo.Create<B_SwordsmanDmgBuff>(true),
             /* 25*/buffInfo.Create<B_Shield_BasicAttackSlow>(false),
             /* 26*/buffInfo.Create<B_Shield_ApplyBenefitsHit>(false),
             /* 27*/buffInfo.Create<B_Shield_ApplyBenefitsApply>(false),
             /* 28*/buffInfo.Create<B_Assassin_WraithFormSlow>(false),
             /* 29*/buffInfo.Create<B_Assassin_UltShadowMark>(false),
             /* 30*/buffInfo.Create<B_NightmareWallStun>(false),
             /* 31*/buffInfo.Create<B_Nightmare_KnockbackStunCheck>(false),
             /* 32*/buffInfo.Create<B_NightmareUltRoot>(false),
             /* 33*/buffInfo.Create<B_Sniper_EagleVision>(false),
             /* 34*/buffInfo.Create<B_NightmareWallRoot>(false),
             /* 35*/buffInfo.Create<B_Nightmare_BlockHeal>(false),
             /* 36*/buffInfo.Create<B_Archer_GhostSpeed>(false),
             /* 37*/buffInfo.Create<B_Sniper_HitSpeed>(false),
             /* 38*/buffInfo.Create<B_ScatteredStun>(false),
             /* 39*/buffInfo.Create<B_Archer_ScatterHeal>(false),
        };

        /// <summary>
        /// Reverse lookup from buff Type to table index, built lazily by Initialize.
        /// </summary>
        static Dictionary<Type, int> buffsIDs;

        public static void Initialize()
        {
            // The null check makes repeated calls cheap; the map is built only once.
            if(buffsIDs == null)
            {
                buffsIDs = new Dictionary<Type, int>(buffType.Length);
                for (int i = 0; i < buffType.Length; i++)
                {
                    // Dictionary.Add throws on a duplicate key, so the same buff type listed twice
                    // fails here.
                    buffsIDs.Add(buffType[i].buffType, i);
                }
            }
        }

        public static int GetBuffID<Buff>() where Buff : BuffBase
        {
            // Example: GetBuffID<B_Shield_Shield>() returns 3. A type missing from the table
            // throws KeyNotFoundException.
            return buffsIDs[typeof(Buff)];
        }
    }
}
