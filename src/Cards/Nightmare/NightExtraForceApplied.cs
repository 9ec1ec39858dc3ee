/*
 * Defines a Nightmare card that only sets the card_RecklessDashStun flag on the basic-attack
 * skill. No stun or damage number is set in this method.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Nightmare{
    public class NightExtraForceApplied : BaseCard{
        public override string name { 
		    get { 
		    	return "Overwhelming Momentum"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "'Unholy Force' now stuns for longer and deals extra damage, but Nightmare can now hurt itself when hitting walls during 'Fel Descent."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.rare; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Nightmare; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "OffenseCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
                // The target must be a C_Nightmare carrying this component, or the next line
                // throws.
                S_Nightmare_BasicAttack skill = (targetCharacter as C_Nightmare).GetComponent<S_Nightmare_BasicAttack>();
            skill.card_RecklessDashStun = true;
        }
    }
}
