/*
 * An ultimate-slot version of SkillHud. No pip objects are built, and the value given to
 * SetCooldownFill is treated as ultimate progress, where a full fill marks it ready. Readiness
 * switches on a flickering lightning image and two counter-rotating flares, and Update spins the
 * cog five times faster while ready. The refresh flash fades more slowly than the base version.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class SkillHudUltimate : SkillHud
{
    [Space(3)]
    [Header("UltimateHUD")]
    [Range(0, 200)]
    [SerializeField]
    float cogRotationSpeed = 20;
    [SerializeField]
    [Range(0,3)]
    float lightingEffectUpdateDelay = 0.05f;
    [SerializeField]
    Image lightingEffect;
    [SerializeField]
    Image ultimateCog;
    [SerializeField]
    Sprite[] lightingEffectSprites;

    [SerializeField]
    [Space(10)]
    Image ultimateReadyFlare1;
    [SerializeField]
    Image ultimateReadyFlare2;

    [System.NonSerialized]
    bool _ultimateReady = false;
    public bool ultimateReady
    {
        get
        {
            return _ultimateReady;
        }
    }

    /// <summary>
    /// Time since the lightning image last changed. With a 0.05 s delay at 60 fps, it changes about
    /// every fifth frame.
    /// </summary>
    float lightingEffectupdateCounter;

    protected override void Awake()
    {
        base.Awake();

        lightingEffect.enabled = false;
        ultimateReadyFlare1.enabled = false;
        ultimateReadyFlare2.enabled = false;

        // The icon stays gray until a fill of 1 marks the ultimate ready.
        skillImage.color = Color.gray;
    }


    /// <summary>
    /// Left empty, so no pip objects are created for this slot.
    /// </summary>
    protected override void InitializeCharges()
    {
    }

    void Update()
    {
        if (!ultimateReady)
            ultimateCog.transform.eulerAngles = new Vector3(0, 0,
                                                         ultimateCog.transform.eulerAngles.z + cogRotationSpeed * Time.deltaTime);
        else
            ultimateCog.transform.eulerAngles = new Vector3(0, 0,
                                                        ultimateCog.transform.eulerAngles.z + cogRotationSpeed*5 * Time.deltaTime);

        if (lightingEffect.enabled)
        {
            if (lightingEffectupdateCounter > lightingEffectUpdateDelay)
            {
                // The integer Random.Range excludes its upper bound, so any sprite index can be
                // chosen. The alpha is picked between 0.1 and 0.9.
                lightingEffect.sprite = lightingEffectSprites[Random.Range(0, lightingEffectSprites.Length)];
                lightingEffect.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
                lightingEffect.SetImageAlpha((Random.Range(0.1f, 0.9f)));
                lightingEffectupdateCounter = 0;
            }
            else
            {
                lightingEffectupdateCounter += Time.deltaTime;
            }
        }

        if (ultimateReadyFlare1.enabled)
        {
            // The two flares turn in opposite directions, at 30 and 15 degrees per second.
            ultimateReadyFlare1.transform.eulerAngles = new Vector3(0, 0,
                                      ultimateReadyFlare1.transform.eulerAngles.z + 30 * Time.deltaTime);

        }
        if (ultimateReadyFlare2.enabled)
        {
            ultimateReadyFlare2.transform.eulerAngles = new Vector3(0, 0,
                                 ultimateReadyFlare2.transform.eulerAngles.z - 15 * Time.deltaTime);

        }
    }

    public override void SetCooldownFill(float amount)
    {
        cooldownOverlay.fillAmount = amount;
        // Example: 0.6 leaves a 0.6 fill and a gray icon. An amount of 1 or more clears the
        // overlay, turns the icon white and marks it ready.
        if (amount >= 1)
        {
            cooldownOverlay.fillAmount = 0;
            skillImage.color = Color.white;
            SetUltimateReady(true);
        }
        else
        {
            cooldownOverlay.fillAmount = amount;
            skillImage.color = Color.gray;
            SetUltimateReady(false);
        }
    }

    void SetUltimateReady(bool v)
    {
        // One flag drives the cog speed in Update and the visibility of all three ready effects.
        _ultimateReady = v;
        lightingEffect.enabled = v;
        ultimateReadyFlare1.enabled = v;
        ultimateReadyFlare2.enabled = v;
    }

    protected override IEnumerator SkillRefreshedEffectCoroutine()
    {
        float t = 1;
        while (t > 0)
        {
            if (flareEffect != null)
                flareEffect.SetImageAlpha(t);
            skillMaskOverlay.SetImageAlpha(t);
            // The fade rate is 4 per second, so this flash lasts about 0.25 s.
            t -= Time.deltaTime * 4;
            yield return null;
        }
        StopEffects();
    }
}
