/*
 * Defines three SHIELD cards. One trades 10% maxHealth for 20% more movement and copies the new
 * speed into the character's default speed. One only flags the Block skill. One cuts basic-attack
 * damage by 10% and flags an on-hit slow.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Shield{
    public class ShieldHealthDownMoveUp : BaseCard{
        public override string name { 
		    get { 
		    	return "Overdrive Thrusters"; 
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
		    	return CharactersData.Characters.Shield; 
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
            // The old movementVel is read before the inner multiply runs, so the result is 1.2
            // times the old value: 5 becomes 6.
            targetCharacter.movementVel += (targetCharacter.movementVel *= 0.20f);
            (targetCharacter as C_SHIELD).speedDefault = targetCharacter.movementVel;
        }
    }
    public class ShieldBlockEffectOne : BaseCard{
        public override string name { 
		    get { 
		    	return "Defensive Shielding"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "'Block' now generates a protective shield on SHIELD, instead of refreshing 'Electric Grid'."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.common; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Shield; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SupportCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            S_Shield_Block skill = (targetCharacter as C_SHIELD).GetComponent<S_Shield_Block>();
            // Only the card_BlockEffectOne flag is set. This card changes no numbers.
            skill.card_BlockEffectOne = true;
        }
    }
    public class ShieldBasicAtkSlow : BaseCard{
        public override string name { 
		    get { 
		    	return "Heavy Blow"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "'Reinforced Smash' now adds a 30% slow for 1.5s, but deals 10% less damage."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.common; 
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
                S_SHIELDBasicAttack skill = (targetCharacter as C_SHIELD).GetComponent<S_SHIELDBasicAttack>();
            // FloorToInt rounds down, so 25 damage becomes 22 rather than 22.5. Repeated copies
            // compound: 25 becomes 22, then 19.
            skill.skillDamage = Mathf.FloorToInt(skill.skillDamage * 0.9f);
            skill.card_OnHitSlow = true;
        }
    }
}
