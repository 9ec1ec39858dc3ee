/*
 * Defines the Nightmare legendary card, which only sets the card_RootUltimate flag on the ultimate
 * skill. No root duration is changed in this method.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Nightmare{
    public class NightUltimateRoot : BaseCard{
        public override string name { 
		    get { 
		    	return "Ultimate Root"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Targets rooted by 'Blight of the Earth' take 50% increased damage from all sources, but root duration is decreased by 1.5s."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.legendary; 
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
            // FindSkill is called through CharacterBase, so no cast to C_Nightmare is made here.
            S_Nightmare_Ultimate skill = targetCharacter.FindSkill<S_Nightmare_Ultimate>();
            skill.card_RootUltimate = true;
        }
    }
}
