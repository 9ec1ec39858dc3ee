/*
 * Passive sniper movement skill that tracks a flying energy value between 0 and 1 and mirrors it
 * in the HUD cooldown fill. ConsumeEnergy, called from outside this class, drains energy and
 * cancels any recharge. Update then waits rechargeDelay seconds before refilling. Pressing the
 * skill button does nothing.
 */
using UnityEngine;
using System;

public class S_FlyingPassive : SkillBase
{
    [NonSerialized]
    public float rechargeSpeed = 6f;
    [NonSerialized]
    public float usageSpeed = 5f;
    [NonSerialized]
    public float rechargeDelay = 1.5f;
    private float rechargeDelayCounter = 0;

    [ReadOnly]
    public float energy = 1;

    private bool recharging;

    public override void Configure()
    {
        base.Configure();

        cooldownTime = 0;

        skillType = SkillType.passive;

        skillName = Localization.sniper.s4Name;
        skillDescription = Localization.sniper.s4Description;

        isMovementAbility = true;
    }

    #region gui

    protected override void SkillHudSetted()
    {
        base.SkillHudSetted();
        skillHud.cooldownOverlay.color = new Color(255f, 255f, 0f, 0.3f);

        skillHud.inputTextBox.gameObject.SetActive(false);

        skillHud.SetCooldownFill(1);
    }

    public override void RessetSkill()
    {
        base.RessetSkill();

        energy = 1;
        SetCooldownFill(1);
    }

    #endregion

    #region input/flow
    public override void SkillButtonPressed()
    {
        return;
    }

    #endregion

    public void ConsumeEnergy(float deltaTime)
    {
        // Drains 1/usageSpeed per second: with usageSpeed 5 a full bar lasts 5 seconds, and a 0.1
        // s frame removes 0.02.
        energy -= 1 / usageSpeed * deltaTime;

        if (energy < 0)
        {
            energy = 0;
        }

        SetCooldownFill(energy);

        // Resetting the counter means the recharge delay always counts from the last consumption.
        rechargeDelayCounter = 0;
        recharging = false;
    }

    public override void Update()
    {
        base.Update();


        if (energy < 1)
        {
            if (recharging == true)
            {
                // Refills at 1/rechargeSpeed per second, so an empty bar takes 6 seconds once
                // recharging starts, capped at 1.
                energy += 1 / rechargeSpeed * Time.deltaTime;
                if (energy > 1)
                {
                    energy = 1;
                }
                SetCooldownFill(energy);
            }
            else
            {
                // Counts idle time while below full; after 1.5 seconds recharging is switched on,
                // and the refill begins on the next frame.
                rechargeDelayCounter += Time.deltaTime;
                if (rechargeDelayCounter >= rechargeDelay)
                {
                    recharging = true;
                    rechargeDelayCounter = 0;

                }
            }
        }
    }
}
