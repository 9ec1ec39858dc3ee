/*
 * Defines two Archer cards. One only raises a flag on the Ghost Arrow skill. The other rewrites
 * the Teleport skill so that it uses charges and has half its range.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Archer{
    public class ArcherGhostlySpeed : BaseCard{
        public override string name { 
		    get { 
		    	return "Ghastly Advance"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Ghost Arrow gives allies it passes through an 50% speed boost for 1.5s, but now flies 20% slower."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.common; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Archer; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SupportCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            // FindSkill is called on CharacterBase, so this line needs no cast to C_Archer.
            S_Archer_Special_GhostArrow skill = targetCharacter.FindSkill<S_Archer_Special_GhostArrow>(); //if you're scared of the jank you can write type of, but its less clear
            skill.card_GhostSpeed = true;
        }
    }

    public class ArcherMultipleTeleportation : BaseCard{
        public override string name { 
		    get { 
		    	return "Burst Redeployment"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Teleport now has a maximum of two charges. Teleport’s maximum distance is reduced by half."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.common; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Archer; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SupportCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            S_Archer_Teleport skill = (targetCharacter as C_Archer).GetComponent<S_Archer_Teleport>();
            // This is an assignment, not an increment, so it replaces any charge count that
            // another card raised earlier. The order in which cards are applied matters here.
            skill.maxSkillCharge = 2;
            skill.hasCharges = true;
            // Halves the range and rounds to an integer. Mathf.RoundToInt sends halves to the even
            // integer, so 7 becomes 4 and 5 becomes 2.
            skill.mRange = Mathf.RoundToInt(skill.mRange / 2f);
        }
    }
}
