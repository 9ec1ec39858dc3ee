/*
 * Defines a SHIELD card that only sets the card_ImmoSelfDamage flag on the toggled Electric Grid
 * skill. No damage or health number is changed here.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Shield{
    public class ShieldImmoSelfDmg : BaseCard{
        public override string name { 
		    get { 
		    	return "Unstable Currents"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "'Electric Grid' deals 20 extra damage/s, but SHIELD loses 10 health/s while the ability is active."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.epic; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Shield; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "OffenseCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            // Needs a C_SHIELD carrying this component. For any other target the as-cast gives
            // null and GetComponent throws.
            S_Shield_ToggleImmolate skill = (targetCharacter as C_SHIELD).GetComponent<S_Shield_ToggleImmolate>();
            skill.card_ImmoSelfDamage = true;
        }
    }
}
