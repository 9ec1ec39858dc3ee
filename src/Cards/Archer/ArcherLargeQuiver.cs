/*
 * Defines an Archer card that gives both special skills charges: each skill gets one more maximum
 * charge and 5 more seconds of cooldown.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Archer{
    public class ArcherLargeQuiver : BaseCard{
        public override string name { 
		    get { 
		    	return "Fully Loaded"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Both Scatter Arrow and Ghost Arrow can store 2 charges. Increase the cooldown of both by 5s."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.epic; 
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

            S_Archer_Special_ScatterArrow scatterArrowSkill = (targetCharacter as C_Archer).GetComponent<S_Archer_Special_ScatterArrow>();
            // Turning charges on here is what lets the raised maximum count for anything.
            scatterArrowSkill.hasCharges = true;
            // The increment builds on the current value, unlike the fixed assignment of 2 in the
            // teleport card. It stacks with other charge cards in either order.
            scatterArrowSkill.maxSkillCharge++;
            scatterArrowSkill.cooldownTime += 5;

            S_Archer_Special_GhostArrow ghostArrowSkill = (targetCharacter as C_Archer).GetComponent<S_Archer_Special_GhostArrow>();
            ghostArrowSkill.hasCharges = true;
            ghostArrowSkill.maxSkillCharge++;
            ghostArrowSkill.cooldownTime += 5;
        }
    }
}
