/*
 * Debuff with a duration of 4 that disables the target's movement abilities while attached and
 * re-enables the ones it disabled when it detaches, normally or forced.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Bolt;

public class B_SkillSilence : BuffBase
{
	[NonSerialized]
	public List<SkillBase> disabledSkills = new List<SkillBase>();

	public B_SkillSilence()
	{
		this.positiveEffect = false;
		this.canBeRemovedLocally = false;
		this.selfApliableLocal = false;
		this.duration = 4;
	}

	public override void EffectAttached()
	{
		foreach (var skill in buffTarget.characterSkills)
		{
			if (skill.isMovementAbility)
			{
				skill.SkillInactiveToggle();
				disabledSkills.Add(skill);
			}
		}

		buffTarget.characterWorldHUD.ShowStatusEffectText(Localization.game.silencedStatus, Color.red);
	}

	public override void EffectDetached()
	{
		// Walks the recorded list, so skills that were not movement abilities stay as they were.
		foreach (var skill in disabledSkills)
		{
			skill.SkillActiveToggle();
		}
	}

	public override void EffectDetachedForced()
	{
		foreach (var skill in disabledSkills)
		{
			skill.SkillActiveToggle();
		}

		base.EffectDetachedForced();
	}
}
