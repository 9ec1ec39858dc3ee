/*
 * Defines three Assassin cards. Each one lowers maxHealth by a fixed percentage, rounding down,
 * and adds a benefit: a flag on the character, a larger basic-attack damage, or a heal flag on the
 * basic attack. Health cuts compound when several are applied. For example, 150 becomes 120 after
 * the 20% card and 114 after the 5% card that follows.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Assassin{
    public class AssassinHealthForInvis : BaseCard{
        public override string name { 
		    get { 
		    	return "Bloody Concealment"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "A kill immediately refreshes 'Conceal'. Decrease Assassin's base health by 20%."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.rare; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Assassin; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SupportCardIcon"; 
			} 
		}
        /// <summary>
        /// Only maxHealth is reduced here, and FloorToInt rounds down, so 137 becomes 109. This
        /// card's flag sits on C_Assassin itself rather than on a skill component.
        /// </summary>
        public override void ApplyModifier( CharacterBase targetCharacter){
            //health down, removeinvis
            targetCharacter.maxHealth = (Mathf.FloorToInt(targetCharacter.maxHealth * 0.80f));
            (targetCharacter as C_Assassin).card_KillForInvis = true;
        }
    }
    public class AssassinHealthForAtk : BaseCard{
        public override string name { 
		    get { 
		    	return "Corrupting Strike"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Increase the damage of'Fel Reach' by 15%, but decrease health by 5%."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.common; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Assassin; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "OffenseCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            S_AssassinBasicAttack skill = (targetCharacter as C_Assassin).GetComponent<S_AssassinBasicAttack>();
            // Rounds to the nearest integer, so 20 damage becomes 23. A result of 11.5 goes to the
            // even value, 12.
            skill.skillDamage = Mathf.RoundToInt(skill.skillDamage * 1.15f);
            // Rounds down, so 150 becomes 142.
            targetCharacter.maxHealth = (Mathf.FloorToInt(targetCharacter.maxHealth * 0.95f));
        }
    }
    public class AssassinHealthForHeal : BaseCard{
        public override string name { 
		    get { 
		    	return "Soul Sucker"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "'Fel Reach' now heals Assassin for 15% of damage dealt, but decrease Assassin's health by 15%."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.rare; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Assassin; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SupportCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            //health down, heal
            targetCharacter.maxHealth = (Mathf.FloorToInt(targetCharacter.maxHealth * 0.85f));
            // The health cut in the line above does not depend on this component. If this lookup
            // fails, that cut has already been applied when the next line throws.
            S_AssassinBasicAttack skill = (targetCharacter as C_Assassin).GetComponent<S_AssassinBasicAttack>();
            skill.card_HitForHeal = true;
        }
    }
}
