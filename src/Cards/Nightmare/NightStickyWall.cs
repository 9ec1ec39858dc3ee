/*
 * Defines a Nightmare card that only sets the card_WallAppliesRoot flag on the same wall skill as
 * the start-up card. The two cards can both be applied to one skill.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Nightmare{
    public class NightStickyWall : BaseCard{
        public override string name { 
		    get { 
		    	return "Living Blockade"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "The Wall from 'Shadow Blockade' now applies a weak root to all enemies within range during its start-up duration."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.epic; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Nightmare; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SupportCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            // Needs a C_Nightmare carrying this component. For any other target the as-cast gives
            // null and GetComponent throws.
            S_Nightmare_CreateWall skill = (targetCharacter as C_Nightmare).GetComponent<S_Nightmare_CreateWall>();
            skill.card_WallAppliesRoot = true;
        }
    }
}
