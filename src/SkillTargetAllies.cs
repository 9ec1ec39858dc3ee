/*
 * Targets allies for a skill: each alive character in range that is an ally is measured against
 * the cursor, and the nearest one within the cursor radius wins. The caster itself is the fallback
 * result, and showInRangeCursor maps that back to null so no marker sits on the caster.
 */
using UnityEngine;

public class SkillTargetAllies : SkillTargetEntity {
	
	public SkillTargetAllies () {
	}

	public override void Configure () {
		skillType = SkillBase.SkillType.targetAlly;
		colorSkillTargetEffect = Color.blue;
	}
	
	public override CharacterBase CheckForTarget () {
        // The search starts at the caster with the full radius (2 by default); a target at 1.5
        // then 0.8 ends with the 0.8 one, and one at exactly 2 is never picked.
        CharacterBase bestTarget = characterBase;
        float bestTargetDistance = mouseRangeRadius;

        for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
        {
            CharacterBase target = Manager.singleton.AliveCharacters[i];

            if (!target.state.Dead && !target.isUntouchable && isTargetInRange(target) && characterBase.isAllyTo(target))
            {
                float distance = TargetDistanceFromCursor(target);

                if (distance < bestTargetDistance)
                {
                    bestTarget = target;
                    bestTargetDistance = distance;
                }
            }
        }
        return bestTarget;
	}

	public override void showInRangeCursor () {
        if (EffectSkillTarget.singleton == null) {
			mousePositionAtSkillPress = GetMouseWorldPosition();
			CharacterBase bestTarget = CheckForTarget ();

            // Returning the caster means no ally was found, so it is treated as no target.
            if (bestTarget == characterBase)
            {
                bestTarget = null;
            }

            if (bestTarget != null) {
				TargetEffect(bestTarget);
			}
		}
		else {
			mousePositionAtSkillPress = GetMouseWorldPosition();
			CharacterBase bestTarget = CheckForTarget ();

            if (bestTarget == characterBase)
            {
                bestTarget = null;
            }

            EffectSkillTarget.singleton.ChangeTarget (bestTarget);
		}
	}

}
