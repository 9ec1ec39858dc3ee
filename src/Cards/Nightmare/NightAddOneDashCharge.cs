/*
 * Defines a Nightmare card that only sets the card_AddOneDashOnStun flag on the knockback passive
 * skill. No numbers are changed here.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Nightmare{
    public class NightAddOneDashCharge : BaseCard{
        public override string name { 
		    get { 
		    	return "Endless Nightmare"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "If Nightmare hits a target with 'Unholy Force', and has no charges of 'Fel Descent' left, it regains 1 charge of 'Fel Descent'."; 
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
				return "SpecialCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            // Needs a C_Nightmare with this component. For any other target the as-cast gives null
            // and GetComponent throws.
            S_Nightmare_KnockbackPassive skill = (targetCharacter as C_Nightmare).GetComponent<S_Nightmare_KnockbackPassive>();
            skill.card_AddOneDashOnStun = true;
        }
    }
}
