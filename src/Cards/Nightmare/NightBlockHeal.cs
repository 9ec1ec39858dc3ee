/*
 * Defines a Nightmare card that only sets the card_NightmareBlockHeal flag on the Block skill. No
 * health value is changed in this method.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Nightmare{
    public class NightBlockHeal : BaseCard{
        public override string name { 
		    get { 
		    	return "Absorption"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "'Block' now heals Nightmare for 30 health, but no longer refreshes 'Wraith Form'."; 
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
            // FindSkill works on CharacterBase, so no cast to C_Nightmare is made here.
            S_Nightmare_Block skill = targetCharacter.FindSkill<S_Nightmare_Block>(); //if you're scared of the jank you can write type of, but its less clear
            skill.card_NightmareBlockHeal = true;
        }
    }
}
