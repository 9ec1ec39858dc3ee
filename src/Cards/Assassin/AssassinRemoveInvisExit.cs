/*
 * Defines an Assassin card that zeroes the cast duration of the exit-invisibility skill and flags
 * the invisibility skill. It touches two separate components on the same character.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Assassin{
    public class AssassinRemoveInvisExit : BaseCard{
        public override string name { 
		    get { 
		    	return "Instant Death"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Remove the exit time of 'Conceal', but reduce the damage buff on exit by 30%"; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.common; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Assassin; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "OffenseCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            S_Assassin_ExitInvis skill = (targetCharacter as C_Assassin).GetComponent<S_Assassin_ExitInvis>();
            // Zero is an absolute value, so this overrides any earlier change to the exit skill's
            // cast frames.
            skill.skillCastDurationFrames = 0;
            (targetCharacter as C_Assassin).GetComponent<S_Assassin_Invisible>().card_RemoveInvisExitTime = true;
        }
    }
}
