/*
 * Defines three Shield-character cards. Each ApplyModifier casts the target to C_SHIELD and
 * changes it once. The two rare cards set card_ flags on both shield-granting skill components,
 * and the legendary card sets a flag on the character itself. The other overrides only give each
 * card its text, rarity, owning character and art key.
 */
using UnityEngine;
namespace Cards.Shield
{
    public class ShieldExtraShieldBenefits : BaseCard
    {
        public override string name => "Shield Recovery";
        public override string description => "A successful block with any 'Shield' will heal the protected target for 80 health and give it a 40% speed boost, but 'Shield' duration is reduced by 2s.";
        public override BaseCard.Rarity rarity => Rarity.rare;
        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Shield;
        protected override string artKey => "SupportCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // The as-cast gives null for any other character type, so the GetComponent calls below
            // need a C_SHIELD target.
            C_SHIELD character = targetCharacter as C_SHIELD;
            // Both the ally and the self shield component get the flag, so the benefit applies
            // whichever shield skill is cast. The next card follows the same pattern.
            character.GetComponent<S_SHIELD_GiveAllyShield>().card_extraOnHitBenefit = true;
            character.GetComponent<S_SHIELD_GiveSelfShield>().card_extraOnHitBenefit = true;
        }
    }
    public class ShieldApplyShieldBenefits : BaseCard
    {
        public override string name => "The Best Defence";
        public override string description => " Applying a 'Shield' adds a 3s, 25% Damage Buff to the target.'Electric Grids' max duration is reduced by 2s.";
        public override BaseCard.Rarity rarity => Rarity.rare;
        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Shield;
        protected override string artKey => "SupportCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            C_SHIELD character = targetCharacter as C_SHIELD;
            character.GetComponent<S_SHIELD_GiveAllyShield>().card_extraOnApplyBenefit = true;
            character.GetComponent<S_SHIELD_GiveSelfShield>().card_extraOnApplyBenefit = true;
            // Subtracts a flat 2 from the ToggleImmolate component's usageSpeed. Unlike setting
            // the flags, repeating the card subtracts again.
            character.GetComponent<S_Shield_ToggleImmolate>().usageSpeed -= 2f;
        }
    }
    public class ShieldOverdriveSpeed : BaseCard
    {
        public override string name => "All Energy Consumed";
        public override string description => "Increase the movespeed boost during Overdrive from 30% to 80%, but replace the ending slow with an 1.5s stun.";
        public override BaseCard.Rarity rarity => Rarity.legendary;
        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Shield;
        protected override string artKey => "SpecialCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            C_SHIELD character = targetCharacter as C_SHIELD;
            // The flag lives on the character rather than on a skill component, so no GetComponent
            // lookup is needed.
            character.card_OverdriveBoost = true;
        }
    }
}
