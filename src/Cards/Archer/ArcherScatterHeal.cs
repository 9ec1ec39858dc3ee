/*
 * Defines an Archer card that only sets the card_ScatterHeal flag on the Scatter Arrow skill. No
 * number is changed here.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Archer{
    public class ArcherScatterHeal : BaseCard{
        public override string name { 
		    get { 
		    	return "Scatter Heal"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Scattered Arrows can now heal allies for 15 health, but deal 15% less damage to enemies."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.rare; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Archer; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SpecialCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            // FindSkill is used, so this works through the CharacterBase reference without casting
            // to C_Archer.
            S_Archer_Special_ScatterArrow skill = targetCharacter.FindSkill<S_Archer_Special_ScatterArrow>(); //if you're scared of the jank you can write type of, but its less clear
            skill.card_ScatterHeal = true;
        }
    }
}
