/*
 * Swordsman character that turns animation-state triggers into sound effects and drives visuals
 * for its skills. The ExtraFloat callback rotates the ultimate's charge object to the angle
 * S_Swordsman_Ultimate writes each slash, while the S0 trigger prepares that object's trail and
 * plays an ultimate sound. ExtraState is cleared on death, server side only, and on unspawn
 * without that check.
 */
using UnityEngine;

public class C_Swordsman : CharacterBase
{
    [Header("Custom")]
    public GameObject swordsmanDoubleJumpEffect;
    public GameObject swordmanTeleDownEffect;
    public Animator chargeAnim;
    public S_Swordsman_Ultimate ultimateSkill;

    #region Character Overrided Methods
    public override void SetStateCallbacks()
    {
        base.SetStateCallbacks();

        // A0 to A3 match the landed, up, air and air-down attacks that S_SwordsmanBasicAttack
        // triggers.
        state.OnA0 += OnLandedAttack;
        state.OnA1 += OnUpAttack;
        state.OnA2 += OnAirAttack;
        state.OnA3 += OnDownAttack;
        state.OnS1 += OnDashSkill;
        state.OnS2 += OnTeleportSkill;
        state.OnS0 += OnUltimateSkill;
    }


    public override void V_AfterAttached()
    {
        base.V_AfterAttached();
        // Rotates the charge object whenever state.ExtraFloat changes, which S_Swordsman_Ultimate
        // sets on the second frame of each slash.
        state.AddCallback("ExtraFloat", OnUltimateEffectRotationChanged);
    }

    public override void CharacterJumped2()
    {
        base.CharacterJumped2();

        // Facing left mirrors the effect by turning it 180 degrees around the Y axis.
        int rot = 0;
        if (!state.facingRight)
            rot = 180;

        GameObject go = Instantiate(swordsmanDoubleJumpEffect, new Vector3(this.transform.position.x, this.transform.position.y - 0.3f), Quaternion.Euler(new Vector3(0, rot, 0)));
        go.transform.SetParent(this.transform);
    }

    public override void DeadChanged()
    {
        base.DeadChanged();
        if (BoltNetwork.isServer)
        {
            state.ExtraState = 0;
        }
    }

    public override void Unspawn()
    {
        base.Unspawn();
        state.ExtraState = 0;
    }

    public override void CharacterSpawned()
    {
        base.CharacterSpawned();
        //This is needed for the animation to show up at the correct place
        StartCoroutine(AuxiliarMethods.WaitAndAction(0.25f, () => Instantiate(swordmanTeleDownEffect, this.transform.position, Quaternion.identity)));
    }
    #endregion

    #region Attack and Skills events
    void OnUltimateEffectRotationChanged()
    {
        // ExtraFloat is an angle in degrees applied as a Z rotation, so a value of 30 gives a 30
        // degree tilt.
        ultimateSkill.chargeUltObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, state.ExtraFloat));
    }

    void OnLandedAttack()
    {
        PlaySoundEffect((int)SwordsmanAttackSounds.landedAttack);
    }

    void OnUpAttack()
    {
        PlaySoundEffect((int)SwordsmanAttackSounds.upAttack);
    }

    void OnAirAttack()
    {
        PlaySoundEffect((int)SwordsmanAttackSounds.airAttack);
    }

    void OnDownAttack()
    {
        PlaySoundEffect((int)SwordsmanAttackSounds.downAttack);
    }

    void OnTeleportSkill()
    {
        PlaySoundEffect((int)SwordsmanAbilitySounds.teleport);
    }

    void OnDashSkill()
    {
        PlaySoundEffect((int)SwordsmanAbilitySounds.dash);
    }

    void OnUltimateSkill()
    {
        // The trail component is added once, on the first cast, with a translucent green color;
        // later casts only re-enable it, and S_Swordsman_Ultimate.EveryoneSkillStop disables it
        // again.
        if (ultimateSkill.trailEffectorDash == null)
        {
            ultimateSkill.trailEffectorDash = ultimateSkill.chargeUltObject.AddComponent<TrailEffect>();
            ultimateSkill.trailEffectorDash.trailColor = new Color32(0, 255, 76, 128);
            ultimateSkill.trailEffectorDash.fadeSpeed = 2;
            ultimateSkill.trailEffectorDash.interval = 0.02f;

        }
        else if (!ultimateSkill.trailEffectorDash.enabled)
        {
            ultimateSkill.trailEffectorDash.enabled = true;
        }
        chargeAnim.SetTrigger("Cast");
        // The int overload of Random.Range excludes its upper bound, so this yields 0 or 1 and
        // picks one of the two ultimate sounds at about even odds.
        var ultimateUse = Random.Range(0, 2);
        if (ultimateUse == 0)
        {
            PlaySoundEffect((int)SwordsmanAbilitySounds.ultimate1);
        }
        else
        {
            PlaySoundEffect((int)SwordsmanAbilitySounds.ultimate2);
        }
    }
    #endregion
}
