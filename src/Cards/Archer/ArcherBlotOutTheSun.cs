/*
 * Defines an Archer card that enlarges Scatter Arrow's burst: it adds to the skill's arrow count
 * and raises a flag on the skill.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Archer{
    public class ArcherBlotOutTheSun : BaseCard{
        public override string name { 
		    get { 
		    	return "Blot out the sun"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Scatter Arrow releases 5 additional Scattered Arrows. Scattered Arrows deal 30% less damage."; 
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
				return "OffenseCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            // The target must be a C_Archer carrying this component. Otherwise the as-cast or
            // GetComponent gives null and the next line throws.
            S_Archer_Special_ScatterArrow skill = (targetCharacter as C_Archer).GetComponent<S_Archer_Special_ScatterArrow>();
            // The increase is additive, so applying the card twice adds 10 arrows. No damage value
            // is touched in this method.
            skill.scatteredArrowsCount += 5;
            skill.card_BlotTheSun = true;
        }
    }
}
