/*
 * Drives a tutorial character that presses its assassin basic-attack skill whenever it can take
 * input, can use skills and the skill is off cooldown.
 */
using UnityEngine;

public class TutorialBlockAiController : CharacterAIController {
    SkillBase basicAttackSkill;
    public override void Set(CharacterBase character)
    {
        base.Set(character);
        // PollInputs relies on this lookup, so Set must run first.
        basicAttackSkill = targetCharacter.FindSkill<S_AssassinBasicAttack>();
    }

    public TutorialBlockAiController()
    {
    }


    public override void PollInputs()
    {
      
        if (targetCharacter.ableToProcessInput() && targetCharacter.ableToUseSkill() && !basicAttackSkill.isInCooldown)
        {
            basicAttackSkill.SkillButtonPressed();
        }
    }
}
