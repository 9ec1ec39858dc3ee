/*
 * Toggle skill that switches the B_Shield_Immolate buff on and off and runs it from an energy bar
 * between 0 and 1 shown in the HUD fill. Each cast start flips isOn, and on the server adds or
 * detaches the buff to match. Finishing the cast starts a 0.5-second cooldown. While the toggle is
 * on, Update drains energy and turns the buff off at 0; while it is off, Update waits one second
 * and then refills. Update and ApplyCooldown replace the base versions without calling them, so
 * cooldown expiry is handled here.
 */
using UnityEngine;
using System;

/// <summary>
/// Gives himself the Immolate buff
/// </summary>
public class S_Shield_ToggleImmolate : SkillSelfCast
{
    [NonSerialized]
    public float rechargeSpeed = 7f;
    [NonSerialized]
    public float usageSpeed = 5f;
    private float rechargeDelay = 1f;
    private float rechargeDelayCounter = 0;

    private bool isOn;

    [ReadOnly]
    public float energy = 1;

    private bool recharging;

    [NonSerialized]
    public bool card_ImmoSelfDamage;

    public override void Configure()
    {
        base.Configure();

        skillCastDurationFrames = 1;
        cooldownTime = 0.5f;

        skillCastType = SkillCastType.toggle;

        skillType = SkillType.selfCast;

        skillName = Localization.shield.s2Name;
        skillDescription = Localization.shield.s2Description;
    }


    #region gui

    protected override void SkillHudSetted()
    {
        base.SkillHudSetted();
        skillHud.cooldownOverlay.color = new Color(255f, 255f, 0f, 0.3f);
        SetCooldownFill(1);
    }

    public override void RessetSkill()
    {
        base.RessetSkill();

        energy = 1;
        SetCooldownFill(1);
    }

    #endregion

    #region input/flow
    public override void SkillStartCast(CharacterCommands cmd)
    {
        base.SkillStartCast(cmd);

        isOn = !isOn;

        // Acts only when the buff's presence disagrees with isOn, so a toggle that finds the buff
        // already present or already absent leaves the character unchanged.
        if (isOn == true && characterBase.GetComponent<B_Shield_Immolate>() == null)
        {
            if (BoltNetwork.isServer)
            {
                characterBase.AddBuff<B_Shield_Immolate>(characterBase);
            }
        }
        else if (isOn == false && characterBase.GetComponent<B_Shield_Immolate>() != null)
        {
            if (BoltNetwork.isServer)
            {
                characterBase.GetComponent<B_Shield_Immolate>().DetachBuff();
            }
        }
    }

    public override void SkillFinishCast(CharacterCommands cmd)
    {
        base.SkillFinishCast(cmd);
        ApplyCooldown();
    }

    #endregion

    public void ConsumeEnergy(float deltaTime)
    {
        // At usageSpeed 5 a full bar empties in 5 seconds of immolate; each call also restarts the
        // recharge delay.
        energy -= 1 / usageSpeed * deltaTime;

        if (energy < 0)
        {
            energy = 0;
        }

        SetCooldownFill(energy);

        rechargeDelayCounter = 0;
        recharging = false;
    }

    public override void Update()
    {
        if (cooldownTime > 0 && isInCooldown == true)
        {
            // Fraction of the cooldown still left: with a 0.5 s cooldown and 0.6 s elapsed, the
            // ratio is -0.2, so the cooldown ends.
            float ratio = (cooldownTime - (Time.time - lastTimeSkillUsed)) / cooldownTime;

            if (ratio <= 0)
            {
                isInCooldown = false;
            }
        }

        if (isOn == true)
        {
            ConsumeEnergy(Time.deltaTime);
            // Running out of energy switches the toggle off and drops the buff, even without a
            // cast.
            if (energy <= 0)
            {
                isOn = false;
                if (characterBase.GetComponent<B_Shield_Immolate>() != null)
                {
                    characterBase.GetComponent<B_Shield_Immolate>().DetachBuff();
                }
            }
        }
        else if (energy < 1)
        {
            if (recharging == true)
            {
                // Refills at 1/7 per second, about 7 seconds from empty to full, capped at 1.
                energy += 1 / rechargeSpeed * Time.deltaTime;
                if (energy > 1)
                {
                    energy = 1;
                }
                SetCooldownFill(energy);
            }
            else
            {
                rechargeDelayCounter += Time.deltaTime;
                if (rechargeDelayCounter >= rechargeDelay)
                {
                    recharging = true;
                    rechargeDelayCounter = 0;

                }
            }
        }
    }

    /// <summary>
    /// Only records the time and raises the flag; the expiry check in Update clears it.
    /// </summary>
    public override void ApplyCooldown()
    {
        lastTimeSkillUsed = Time.time;
        isInCooldown = true;
    }
}
