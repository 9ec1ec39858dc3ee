/*
 * Picks, for an enemy-targeting skill, the living enemy nearest the cursor among those inside the
 * skill range.
 */
using UnityEngine;

public class SkillTargetEnemies : SkillTargetEntity {

	public SkillTargetEnemies () {
	}

	public override void Configure () {
		skillType = SkillBase.SkillType.targetEnemy;
		colorSkillTargetEffect = Color.red;
	}
	
	public override CharacterBase CheckForTarget () {
		// Starts at null, so with no enemy closer than mouseRangeRadius there is no target; the
		// local character and allies are filtered out.
		CharacterBase bestTarget = null;
		float bestTargetDistance = mouseRangeRadius;//Distance from cursor

		for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++) {
			CharacterBase target = Manager.singleton.AliveCharacters[i];
			if (!target.state.Dead && !target.isMine && !target.isUntouchable && isTargetInRange(target) && !characterBase.isAllyTo(target)) {
				float distance = TargetDistanceFromCursor (target);
				if (distance < bestTargetDistance) {
					bestTarget = target;
					bestTargetDistance = distance;
				}
			}
		}
		return bestTarget;
	}

}
