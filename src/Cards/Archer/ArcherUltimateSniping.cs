/*
 * Defines the Archer's legendary card, which overwrites the ultimate's firing timing and arrow
 * count and sets the card_UltimateSnipe flag on the skill.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Archer{
    public class ArcherUltimateSniping : BaseCard{
        public override string name { 
		    get { 
		    	return "Concentrated Blasting"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Archer now only fires 10 arrows during his ultimate, but each arrow deals 200% damage, is 100% faster, and goes through all terrain."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.legendary; 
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

            S_Archer_Ultimate skill = (targetCharacter as C_Archer).GetComponent<S_Archer_Ultimate>();
            // These three values are absolute assignments. They replace whatever the skill held
            // before, so applying the card again has no further effect on them.
            skill.actualFireFrame = 16;
            skill.totalArrows = 10;
            skill.arrowsFramesDelay = 28;

            skill.card_UltimateSnipe = true;
        }
    }
}
