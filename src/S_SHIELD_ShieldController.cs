/*
 * One button drives two shield skills. A press starts a coroutine that pauses the character and
 * times how long the button is held. Holding for 0.2 seconds or more hands the press to the
 * ally-throw skill. Releasing sooner hands it to the self-shield skill and puts this controller on
 * its 6-second cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class S_SHIELD_ShieldController : SkillBase
{
    [NonSerialized]
    public C_SHIELD shieldCharacter;
    [NonSerialized]
    public B_Shield_Shield shieldBuff;

    public S_SHIELD_GiveSelfShield shieldSelfCast;
    public S_SHIELD_GiveAllyShield shieldTargLocationCast;

    [NonSerialized]
    public float pressTime = 0;

    public override void Configure()
    {
        base.Configure();
        cooldownTime = 6f;

        skillCastDurationFrames = 5;
        canWalkAndCast = false;

        applyCooldownAtStartCast = false;

        skillName = "Energy Shield";
        skillDescription = "Generate Shield for yourself, or throw Shield in target direction, slowing enemies and shielding allies.";
    }

    public override void SkillAttached()
    {
        base.SkillAttached();
        shieldCharacter = characterBase as C_SHIELD;
    }

    #region input/flow

    public override void SkillButtonPressed()
    {
        StartCoroutine(InputDetermineCoroutine());
    }

    public IEnumerator InputDetermineCoroutine()
    {
        characterBase.isPaused = true;
        // Checked once per frame: with 0.05 s frames, pressTime reaches 0.2 on the fourth held
        // frame, and a release before then ends the loop and falls through to the self-cast.
        while (GameInputManager.GetButton(GetSkillInputButton()))
        {
            pressTime += Time.deltaTime;

            if (pressTime >= 0.2f)
            {
                characterBase.isPaused = false;
                shieldTargLocationCast.SkillButtonPressed();
                // pressTime is reset on both exits so the next press starts timing from zero.
                pressTime = 0;
                yield break;
            }

            yield return null;
        }
        characterBase.isPaused = false;
        shieldSelfCast.SkillButtonPressed();
        ApplyCooldown();

        pressTime = 0;
    }

    #endregion
}
