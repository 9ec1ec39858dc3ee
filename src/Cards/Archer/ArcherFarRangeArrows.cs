/*
 * Defines an Archer card that changes the character-wide projectile speed and damage scales.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Archer{
    public class ArcherFarRangeArrows : BaseCard{
        public override string name { 
		    get { 
		    	return "Azurite-Laced Arrows"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "All Arrows travel 50% faster, but deal 10% less damage."; 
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
				return "OffenseCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            C_Archer targetCharacterClass = targetCharacter as C_Archer;
		    // Both changes are additive offsets, not multipliers. For example, scales at 1.0
		    // become 1.5 and 0.9, and a second copy would give 2.0 and 0.8.
		    targetCharacterClass.projVelocityScale += 0.50f;
            targetCharacterClass.damageScaleModifier -= 0.10f;
        }
    }
}
