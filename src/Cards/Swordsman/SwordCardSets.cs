/*
 * Defines seven Swordsman-character cards. All but the first cast the target to C_Swordsman, fetch
 * one skill component with GetComponent (block, dash, basic attack or ultimate) and edit its
 * fields: card_ flags, charge settings, cooldownTime, skillDamage or strike count. Reduced damage
 * is rounded to a whole number with Mathf.RoundToInt, while reduced health is floored. Flag and
 * charge assignments give the same result when repeated, but the additions and multiplications
 * compound if a card is applied more than once.
 */
using UnityEngine;

namespace Cards.Swordsman
{
    public class SwordAtkUpHealthDown : BaseCard
    {
        public override string name => "Damage Enhancers";

        public override string description => "Increases base damage by 20%, but decreases base health by 10%.";

        public override Rarity rarity => Rarity.common;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Swordsman;
        protected override string artKey => "OffenseCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // Adds 0.2 to damageScaleModifier rather than multiplying it, so it stacks additively
            // with other additive modifiers.
            targetCharacter.damageScaleModifier += .2f;
            // Scales by 0.85 and floors the result, so 555 health gives 471.75, stored as 471.
            targetCharacter.maxHealth = Mathf.FloorToInt(targetCharacter.maxHealth * .85f);
        }
    }

    public class SwordTwoBlocks : BaseCard
    {
        public override string name => "Dual Defence";

        public override string description => "'Block' can store one additional charge, but the cooldown of each charge is increased by 1s.";

        public override Rarity rarity => Rarity.common;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Swordsman;
        protected override string artKey => "SupportCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            // The cast means this card expects a C_Swordsman; any other type gives null, and the
            // component lookup then throws.
            S_Swordsman_Block block = (targetCharacter as C_Swordsman).GetComponent<S_Swordsman_Block>();
            // Assigning 2 rather than incrementing keeps the cap at two charges on a repeat
            // application, and hasCharges turns on the charge mode. The cooldownTime++ below still
            // adds one each time.
            block.maxSkillCharge = 2;
            block.hasCharges = true;
            block.cooldownTime++;
        }
    }
    public class SwordBlockDmgUp : BaseCard
    {
        public override string name => "Offensive Counter";

        public override string description => "'Block' now adds a 25% damage buff that lasts for 1.5s, but no longer stuns the attacker.";

        public override Rarity rarity => Rarity.rare;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Swordsman;
        protected override string artKey => "SupportCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            S_Swordsman_Block block = (targetCharacter as C_Swordsman).GetComponent<S_Swordsman_Block>();
            // Only the flag is set; this method adds no buff value and changes no stun setting.
            block.card_BlockDmgBuff = true;
        }
    }
    public class SwordDizzyingDash : BaseCard
    {
        public override string name => "Dazzling Dash";

        public override string description => "'Piercing Flurry' now apply a 0.5s stun on enemies, but deals 15% less damage.";

        public override Rarity rarity => Rarity.epic;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Swordsman;
        protected override string artKey => "OffenseCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            S_Vortex dashSkill = (targetCharacter as C_Swordsman).GetComponent<S_Vortex>();
            dashSkill.card_DashKnockMinistun = true;
            // The reduced damage is rounded back to an int, so 45 becomes 38.25, stored as 38.
            dashSkill.skillDamage = Mathf.RoundToInt(dashSkill.skillDamage * .85f);
        }
    }
    public class SwordTwoDashCharges : BaseCard
    {
        public override string name => "Multi-Flurry";

        public override string description => "'Piercing Flurry' now holds two charges, but each charge deals 25% less damage, and takes 0.5s longer to charge";

        public override Rarity rarity => Rarity.rare;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Swordsman;
        protected override string artKey => "OffenseCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            S_Vortex dashSkill = (targetCharacter as C_Swordsman).GetComponent<S_Vortex>();
            // Same charge setup as the block card: charges on and capped at two.
            dashSkill.hasCharges = true;
            dashSkill.maxSkillCharge = 2;
            // Each charge's damage drops by a quarter, so 40 becomes 30, and then 0.5 is added to
            // cooldownTime.
            dashSkill.skillDamage = Mathf.RoundToInt(dashSkill.skillDamage * .75f);
            dashSkill.cooldownTime += .5f;
        }
    }
    public class SwordAttackSpeedForMoveSpeed : BaseCard
    {
        public override string name => "Swift Blading";

        public override string description => "Reduce cooldown of 'Azurite Blades' by 0.5s, but also reduce movement speed by 10%";

        public override Rarity rarity => Rarity.common;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Swordsman;
        protected override string artKey => "OffenseCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            S_SwordsmanBasicAttack basicAttack = (targetCharacter as C_Swordsman).GetComponent<S_SwordsmanBasicAttack>();
            // A flat 0.5 subtraction, so 2 becomes 1.5.
            basicAttack.cooldownTime -= 0.5f;
            // Same read-then-assign expression as the Sniper movement card. With 6, the inner *=
            // gives 0.6, then 6 - 0.6 = 5.4 is stored.
            targetCharacter.movementVel -= targetCharacter.movementVel *= .1f;
        }
    }
    public class SwordOverwhelmingWinds : BaseCard
    {
        public override string name => "Overwhelming Winds";

        public override string description => "Each hit with an 'Omnislash' strike increases damage of the next strike by 15% (up to 9 stacks). 'Omnislash' has 2 less strikes.";

        public override Rarity rarity => Rarity.legendary;

        public override TeleportBrawlData.CharactersData.Characters character => TeleportBrawlData.CharactersData.Characters.Swordsman;
        protected override string artKey => "SpecialCardIcon";
        public override void ApplyModifier(CharacterBase targetCharacter)
        {
            S_Swordsman_Ultimate ultiComponent = (targetCharacter as C_Swordsman).GetComponent<S_Swordsman_Ultimate>();
            ultiComponent.card_OverwhelmingWinds = true;
            // The strike count must drop before the next line, because the cast duration is
            // rebuilt from it.
            ultiComponent.slashesNumber -= 2;
            // Duration is recomputed from frames per slash, slash count and end frame. With 10
            // frames per slash, 6 slashes and channelEndFrame 5, it is 10 * 6 + 5 - 1 = 64 frames.
            // Skipping this would leave the old duration in place.
            ultiComponent.skillCastDurationFrames = ultiComponent.slashesFrames * ultiComponent.slashesNumber + ultiComponent.channelEndFrame - 1;
        }
    }
}
