/*
 * Defines a Nightmare card that lowers maxHealth by 10%, rounding down, and raises movement
 * velocity by 20% of its previous value.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Nightmare{
    public class NightHealthDownMoveUp : BaseCard{
        public override string name { 
		    get { 
		    	return "Shed Biomass"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Increase movespeed by 20%, but decrease health by 10%."; 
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
				return "SupportCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            //move up, health down
            targetCharacter.maxHealth = (Mathf.FloorToInt(targetCharacter.maxHealth * 0.90f));
            // The left-hand movementVel is read before the inner assignment runs. The result is
            // the old value plus 0.2 times the old value, so 5 becomes 6.
            targetCharacter.movementVel += (targetCharacter.movementVel *= 0.20f);
        }
    }
}
