/*
 * Defines three Assassin cards. One gives the Shadow Mark skill charges, one flags the Wraith Form
 * skill and lengthens its cooldown, and one only flags the ultimate. None of them changes health.
 */
using UnityEngine;
using Cards;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards.Assassin{
    public class AssassinShadowMarkCharges : BaseCard{
        public override string name { 
		    get { 
		    	return "Spread the Curse"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Shadow Curse now holds 3 charges, and each lasts 1s longer. Curses can no longer be consumed to teleport the Assassin to a target."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.epic; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Assassin; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SpecialCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            S_Assassin_ShadowMark skill = (targetCharacter as C_Assassin).GetComponent<S_Assassin_ShadowMark>();
            // Charges are switched on before the maximum is raised. Both changes are needed for
            // the extra charges to be stored.
            skill.hasCharges = true;
            // The increase is relative, so a skill with a maximum of 1 ends with 3. The result
            // depends on what the skill held before.
            skill.maxSkillCharge += 2;
            // The card_ShadowMarkCharges flag is the only change here that ties this skill to the
            // card's other described effects, since this method sets no duration.
            skill.card_ShadowMarkCharges = true;
        }
    }
    public class AssassinWraithSlow : BaseCard{
        public override string name { 
		    get { 
		    	return "Corporeal Form"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Wraith Form now adds a 30% slow for 3s to enemies passed through, but the cooldown is increased by 2s"; 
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
				return "SupportCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            S_WraithForm skill = (targetCharacter as C_Assassin).GetComponent<S_WraithForm>();
            skill.card_WraithFormSlow = true;
            // Adds 2 to whatever cooldown the skill has, so it stacks with other cooldown changes.
            skill.cooldownTime += 2;
        }
    }
    public class AssassinShadowMarkDarkness : BaseCard{
        public override string name { 
		    get { 
		    	return "Eternal Darkness"; 
		    } 
		}
        public override string description { 
		    get { 
		    	return "Shadow Curses applied through 'Mark of the Damned' now completely obscure vision, but the curse duration is reduced by 2s."; 
		    } 
		}
        public override Rarity rarity{ 
		    get { 
		    	return Rarity.legendary; 
		    } 
		}
        public override CharactersData.Characters character{ 
		    get { 
		    	return CharactersData.Characters.Assassin; 
		    } 
		}
		protected override string artKey { 
			get { 
				return "SpecialCardIcon"; 
			} 
		}
        public override void ApplyModifier( CharacterBase targetCharacter){
            S_Assassin_Ultimate skill = (targetCharacter as C_Assassin).GetComponent<S_Assassin_Ultimate>();
            // Only the flag is set. No curse duration is changed in this method.
            skill.card_MarkUltimate = true;
        }
    }
}
