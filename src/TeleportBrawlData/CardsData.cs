/*
 * Holds the single list of loadout cards, whose positions serve as card IDs. InitializeCardsData
 * writes each card's index into its cardID, so it must run before any cardID is read. Cards are
 * grouped by character in blocks of seven, starting at 0, 7, 14, 21, 28 and 35, for 42 in all.
 */
using TPB.Interfaces;

namespace TeleportBrawlData
{
    public static class CardsData
    {
        /// <summary>
        /// The number of cards a loadout can hold.
        /// </summary>
        public const int maxLoadoutCards = 3;

        public static void InitializeCardsData()
        {
            // Running it again is harmless, since it writes the same indices each time.
            SetCardIDs();
        }

        private static void SetCardIDs()
        {
            // Each ID equals the card's array position, so reordering the list changes the saved
            // meaning of every moved ID.
            for (int i = 0; i < cards.Length; i++)
            {
                cards[i].cardID = i;
            }
        }

        /// <summary>
        /// Built once when the class is first used, so all callers share these card instances.
        /// </summary>
        public static Cards.BaseCard[] cards = new Cards.BaseCard[]
       {
           //0
            new Cards.Swordsman.SwordAtkUpHealthDown(),
            new Cards.Swordsman.SwordTwoBlocks(),
            new Cards.Swordsman.SwordBlockDmgUp(),
            new Cards.Swordsman.SwordDizzyingDash(),
            new Cards.Swordsman.SwordTwoDashCharges(),
            new Cards.Swordsman.SwordAttackSpeedForMoveSpeed(),
            new Cards.Swordsman.SwordOverwhelmingWinds(),

            //7
            new Cards.Shield.ShieldApplyShieldBenefits(),
            new Cards.Shield.ShieldBasicAtkSlow(),
            new Cards.Shield.ShieldBlockEffectOne(),
            new Cards.Shield.ShieldExtraShieldBenefits(),
            new Cards.Shield.ShieldHealthDownMoveUp(),
            new Cards.Shield.ShieldImmoSelfDmg(),
            new Cards.Shield.ShieldOverdriveSpeed(),

            //14
            new Cards.Assassin.AssassinHealthForAtk(),
            new Cards.Assassin.AssassinHealthForHeal(),
            new Cards.Assassin.AssassinHealthForInvis(),
            new Cards.Assassin.AssassinRemoveInvisExit(),
            new Cards.Assassin.AssassinShadowMarkCharges(),
            new Cards.Assassin.AssassinWraithSlow(),
            new Cards.Assassin.AssassinShadowMarkDarkness(),

            new Cards.Archer.ArcherGhostlySpeed(),
            new Cards.Archer.ArcherFarRangeArrows(),
            new Cards.Archer.ArcherMultipleTeleportation(),
            new Cards.Archer.ArcherScatterHeal(),
            new Cards.Archer.ArcherBlotOutTheSun(),
            new Cards.Archer.ArcherLargeQuiver(),
            new Cards.Archer.ArcherUltimateSniping(),

            //28
            new Cards.Sniper.TechnoAtkUpMoveDown(),
            new Cards.Sniper.TechnoBasicSpeedBoost(),
            new Cards.Sniper.TechnoTheUltimateSniper(),
            new Cards.Sniper.TechnoMineSilence(),
            new Cards.Sniper.TechnoImprovedEagleVision(),
            new Cards.Sniper.TechnoUltimateInvul(),
            new Cards.Sniper.TechnoFlyingSpeed(),

            //35
            new Cards.Nightmare.NightBlockHeal(),
            new Cards.Nightmare.NightAddOneDashCharge(),
            new Cards.Nightmare.NightExtraForceApplied(),
            new Cards.Nightmare.NightHealthDownMoveUp(),
            new Cards.Nightmare.NightInstantWall(),
            new Cards.Nightmare.NightStickyWall(),
            new Cards.Nightmare.NightUltimateRoot()
       };
    }
}
