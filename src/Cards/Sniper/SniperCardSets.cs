/*
 * Defines seven Sniper-character cards, each applied once through ApplyModifier. Some change
 * numbers directly, such as maxHealth, movementVel, maxViewRatio, flight speed, usageSpeed or
 * cooldownTime. Others only set card_ flags on a skill so that the skill changes its own
 * behaviour. Skills are reached either with FindSkill on the base character or by casting to
 * C_Sniper and calling GetComponent, so the cast versions require a Sniper target. Multiplications
 * and additions compound if a card is applied twice.
 */
using UnityEngine;

namespace Cards.Sniper
{
    public class TechnoImprovedEagleVision : BaseCard
    {
        public override string name => "Complete Focus";

        public override string description => "Double the vision range improvement from 'Star Satori', but decrease base health by 10%.";

        public override Rarity rarity => Rarity.common;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Sniper;
        protected override string artKey => "SupportCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // FloorToInt drops the fraction after scaling, so 555 health becomes 499.5 and then
            // 499.
            targetCharacter.maxHealth = Mathf.FloorToInt(targetCharacter.maxHealth * 0.9f);
            // Doubles the multiplier in place, so a second application would make it four times
            // the original.
            targetCharacter.FindSkill<S_Sniper_EagleVision>().maxViewRatio *= 2f;
        }
    }

    public class TechnoFlyingSpeed : BaseCard
    {
        public override string name => "Magic-Aided Levitation";

        public override string description => "Increase speed during 'Astral Flight' by 30%, but decrease its max duration by 15%";

        public override Rarity rarity => Rarity.common;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Sniper;
        protected override string artKey => "SpecialCardIcon";
        /// <summary>
        /// Flight speed is scaled on the C_Sniper itself. The duration side is a 0.85 factor on the
        /// passive skill's usageSpeed, so 10 becomes 8.5.
        /// </summary>
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            (targetCharacter as C_Sniper).flyingMovementRatio *= 1.3f;
            targetCharacter.FindSkill<S_FlyingPassive>().usageSpeed *= .85f;
        }
    }

    public class TechnoAtkUpMoveDown : BaseCard
    {
        public override string name => "Concentrated Beam";

        public override string description => "Increase the damage of 'Oreflare' by 15%, but decrease movement speed by 10%, ";

        public override Rarity rarity => Rarity.common;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Sniper;
        protected override string artKey => "OffenseCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // The left value is read before the right side runs. With movementVel 5, the inner *=
            // sets it to 0.5 and yields 0.5, then the outer -= stores 5 - 0.5 = 4.5, a 10% cut.
            targetCharacter.movementVel -= targetCharacter.movementVel *= .1f;
            (targetCharacter as C_Sniper).GetComponent<S_Sniper_BasicAttack>().card_MoveDownAtkUp = true;
        }
    }

    public class TechnoMineSilence : BaseCard
    {
        public override string name => "Silence Field";

        public override string description => "'Vortex Well' now silences all movement abilities on enemies, but its cooldown is increased by 2 seconds";

        public override Rarity rarity => Rarity.rare;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Sniper;
        protected override string artKey => "SpecialCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // The component is looked up once and reused for both changes below.
            S_Sniper_GravityExplode explodeComponent = (targetCharacter as C_Sniper).GetComponent <S_Sniper_GravityExplode>();
            explodeComponent.card_MineAddSilence = true;
            // A flat 2 is added to the existing cooldown, so 8 becomes 10.
            explodeComponent.cooldownTime += 2f;
        }
    }

    public class TechnoBasicSpeedBoost : BaseCard
    {
        public override string name => "Astral Transfer";

        public override string description => "A hit with Oreflare grants a speed boost of 30% for 2s (not stackable). Decrease damage of 'Oreflare' by 10%.";

        public override Rarity rarity => Rarity.rare;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Sniper;
        protected override string artKey => "SupportCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // Only card_SpeedUpOnHit is set here; this method changes no damage or speed number.
            targetCharacter.FindSkill<S_Sniper_BasicAttack>().card_SpeedUpOnHit = true;
        }
    }

    public class TechnoTheUltimateSniper : BaseCard
    {
        public override string name => "Foresight Beam";

        public override string description => "Oreflare deals upwards to 150% extra damage depending on its distance from the caster, but its base damage is reduced by 35%.";

        public override Rarity rarity => Rarity.epic;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Sniper;
        protected override string artKey => "OffenseCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // Like the card above, this only sets a flag on the basic-attack skill and changes no
            // number.
            targetCharacter.FindSkill<S_Sniper_BasicAttack>().card_ForesightBeam = true;
        }
    }

    public class TechnoUltimateInvul : BaseCard
    {
        public override string name => "Unstoppable Hellfire";

        public override string description => "Astralmancer is invulnerable during the duration of 'Hellfire Blizzard', but it's duration is reduced by 3s.";

        public override Rarity rarity => Rarity.legendary;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Sniper;
        protected override string artKey => "SpecialCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // Only the ultimate skill's flag is set; this method touches no duration or
            // invulnerability value.
            targetCharacter.FindSkill<S_Sniper_Ultimate>().card_unstoppableUltimate = true;
        }
    }
}
