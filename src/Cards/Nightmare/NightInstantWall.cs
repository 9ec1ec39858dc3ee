/*
 * Defines a Nightmare card that only sets the card_LowerWallStartTime flag on the wall skill. No
 * start-up time or duration is changed in this method.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Nightmare{
    public class NightInstantWall : BaseCard{
        public override string name { 
		    get { 
		    	return "Instant Solidification"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Greatly reduce start-up time of 'Shadow Blockades' Wall, but decrease the duration of the wall by 1.5s."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.common; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Nightmare; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SpecialCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            // Needs a C_Nightmare carrying this component. For any other target the as-cast gives
            // null and GetComponent throws.
            S_Nightmare_CreateWall skill = (targetCharacter as C_Nightmare).GetComponent<S_Nightmare_CreateWall>();
            skill.card_LowerWallStartTime = true;
        }
    }
}
