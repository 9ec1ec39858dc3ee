/*
 * Drives one skill slot in the HUD: icon, cooldown overlay, charge pips or a charge counter, hover
 * tooltip and short feedback animations. SetSkillHud binds a SkillBase once and registers this
 * slot with it. Replace unbinds first, which is why a direct second SetSkillHud is refused. The
 * skill pushes cooldown and charge updates through the public setters, which read skillBase and so
 * need a bound skill. Only one effect coroutine runs at a time: starting any effect stops the
 * previous one, and StopEffects resets the flare, mask and rotation visuals.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SkillHud : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    public Image skillImage;
    [SerializeField]
    public Image cooldownOverlay;
    [SerializeField]
    public Image inputTextBox;
    [SerializeField]
    public Text inputText;
    [SerializeField]
    public Image skillFrame;

    protected const int maxChargeIcons = 5;
    [SerializeField]
    protected Text chargesOverlayText;
    [SerializeField]
    protected GameObject chargeIconPrefabObject;
    /// <summary>
    /// Created on first need with five entries. Entry 0 wraps the prefab template itself, and the
    /// rest are clones of it.
    /// </summary>
    protected ChargeIcon[] chargeIcons;

    [SerializeField]
    public Image skillMaskOverlay;
    [SerializeField]
    public Image flareEffect;
    [SerializeField]
    public Image rotationFXEffect;

    public GameInputManager.Button skillInputButton;

    SkillBase _skillBase;
    public SkillBase skillBase { get { return _skillBase; } }

    float _cooldownAmount;

    [System.NonSerialized]
    public Color defaultColor;

    #region effects

    Coroutine effectCoroutine;

    #endregion

    protected virtual void Awake()
    {

        // The editor colour is saved here so SetEnabled can restore it later.
        defaultColor = skillImage.color;

        if (flareEffect != null)
            flareEffect.SetImageAlpha(0);

        if (skillMaskOverlay != null)
            skillMaskOverlay.SetImageAlpha(0);

        if (rotationFXEffect != null)
            rotationFXEffect.transform.parent.gameObject.SetActive(false);

        // The template starts hidden; pips are switched on individually by SetChargesAmount.
        if (chargeIconPrefabObject != null)
        {
            chargeIconPrefabObject.SetActive(false);
        }
    }

    protected virtual void InitializeCharges()
    {
        if (chargeIcons == null)
        {
            chargeIcons = new ChargeIcon[maxChargeIcons];
            chargeIcons[0] = new ChargeIcon(chargeIconPrefabObject);
            for (int i = 1; i < chargeIcons.Length; i++)
            {
                GameObject iconObj = (GameObject)GameObject.Instantiate(chargeIconPrefabObject);
                iconObj.transform.SetParent(chargeIconPrefabObject.transform.parent);
                // Each clone is stepped diagonally from the template. Example: i = 2 sits (22, 48)
                // away from the template's local position.
                iconObj.transform.localPosition = chargeIconPrefabObject.transform.localPosition + new Vector3(11, 24) * i;
                iconObj.transform.localScale = Vector3.one;
                chargeIcons[i] = new ChargeIcon(iconObj);
            }
        }
        else
        {
            // A second call logs an error and keeps the existing icons.
            Debug.LogError("Error ChargeIcons already initialized!");
        }
    }

    protected virtual void OnDisable()
    {
        StopEffects();
    }

    public void SetSkillHud(SkillBase skill)
    {
        if (_skillBase != null)
        {
            // A slot can hold only one skill; use Replace to swap skills.
            Debug.LogError("Skill Hud already Set");
            return;
        }
        _skillBase = skill;
        if (skillBase.hasCharges)
        {
            SetChargesAmount(skillBase.chargesLeft);
        }
        else
        {
            // Skills without charges pass 0, so the pips hide and the counter text is empty.
            SetChargesAmount(0);
        }
        SetCooldownOverlay(skillBase.cooldownAmount);

        skillImage.sprite = skillBase.skillIcon;
        skillImage.color = Color.white;
        // Registering the slot with the skill lets the skill push later cooldown, charge and
        // effect updates here.
        skillBase.SetSkillHud(this);

    }

    void UnsetSkillHud()
    {
        if (_skillBase != null)
        {
            skillBase.SetSkillHud(null);
            _skillBase = null;
            StopEffects();
        }
    }

    public void Replace(SkillBase skill)
    {
        UnsetSkillHud();
        SetSkillHud(skill);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void SetEnabled()
    {
        skillImage.color = defaultColor;
    }

    public void SetUnabled()
    {
        skillImage.color = Color.gray;
    }

    public virtual void SetCooldownOverlay(float amount)
    {
        // The amount is clamped to 0..1; for example, 1.4 becomes 1 and -0.2 becomes 0.
        _cooldownAmount = Mathf.Clamp01(amount);

        if (_cooldownAmount == 0)
        {
            cooldownOverlay.fillAmount = 0;
            skillImage.color = Color.white;
        }
        else
        {
            // During cooldown the icon stays white if charges remain, and turns gray otherwise.
            if (skillBase.hasCharges == true && skillBase.chargesLeft > 0)
            {
                skillImage.color = Color.white;
            }
            else
            {
                skillImage.color = Color.gray;
            }
            // The overlay fills as the cooldown runs down; for example, an amount of 0.75 gives a
            // fill of 0.25.
            cooldownOverlay.fillAmount = 1.0f - _cooldownAmount;
        }
    }
    
    public virtual void SetCooldownFill(float amount)
    {
        cooldownOverlay.fillAmount = amount;
    }

    public void SetChargesAmount(int charges)
    {
        int totalCharges = skillBase.maxSkillCharge;
        // Switches to the numeric counter when the skill has no charges or needs more than five
        // pips. Example: a skill with seven max charges and 3 left shows "3" with all pips hidden.
        if (totalCharges > maxChargeIcons || charges > maxChargeIcons || skillBase.hasCharges == false)
        {
            if(chargeIcons != null)
            {
                for (int i = 0; i < maxChargeIcons; i++)
                {
                    chargeIcons[i].SetEnabled(false);
                }
            }
            if (chargesOverlayText != null)
            {
                if (charges > 0)
                {
                    chargesOverlayText.text = charges.ToString();
                }
                else
                {
                    chargesOverlayText.text = string.Empty;
                }
            }
        }
        else
        {
            if(chargeIcons == null)
            {
                InitializeCharges();
            }
            // If current charges exceed the maximum, the extra pips are shown as well.
            if (charges > totalCharges)
                totalCharges = charges;

            chargesOverlayText.text = string.Empty;
            for (int i = 0; i < maxChargeIcons; i++)
            {
                // Example: 3 total and 1 charge shows pips 0 to 2, fills only pip 0, and hides
                // pips 3 and 4.
                chargeIcons[i].SetEnabled(i < totalCharges);
                chargeIcons[i].SetFill(i < charges);
            }

        }
    }

    public void fadeTextBackground()
    {
        inputTextBox.DOFade(0, 0.25f);
    }

    #region description

    public void OnPointerEnter(PointerEventData eventData)
    {
        GameCharacterHUD.singleton.ShowSkillDescription(skillBase);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameCharacterHUD.singleton.HideSkillDescription();
    }

    #endregion

    #region effects

    public void onRefreshed() { }
    public void onToggleStart() { }
    public void onToggleEnd() { }

    public virtual void SkillRefreshedEffect()
    {
        StopEffects();
        // StartCoroutine is not allowed on an inactive object, so the effect is skipped while the
        // slot is hidden.
        if (gameObject.activeInHierarchy)
        {
            effectCoroutine = StartCoroutine(SkillRefreshedEffectCoroutine());
        }

    }

    public virtual void SkillUsedEffect()
    {
        StopEffects();
        if (gameObject.activeInHierarchy)
        {
            effectCoroutine = StartCoroutine(SkillUsedEffectCoroutine());
        }
    }

    public virtual void SkillToggleEffect()
    {
        StopEffects();
        if (gameObject.activeInHierarchy)
        {
            effectCoroutine = StartCoroutine(SkillToggleEffectCoroutine());
        }
    }

    public virtual void StopEffects()
    {

        // Visuals are reset only when an effect was running.
        if (effectCoroutine != null)
        {
            StopCoroutine(effectCoroutine);
            effectCoroutine = null;
            if (flareEffect != null)
                flareEffect.SetImageAlpha(0);
            skillMaskOverlay.SetImageAlpha(0);
            if (rotationFXEffect != null)
                rotationFXEffect.transform.parent.gameObject.SetActive(false);
        }
    }

    protected virtual IEnumerator SkillRefreshedEffectCoroutine()
    {
        // The alpha fades from 1 to 0 at 10 per second, which takes about 0.1 s.
        float t = 1;
        while (t > 0)
        {
            if (flareEffect != null)
                flareEffect.SetImageAlpha(t);
            skillMaskOverlay.SetImageAlpha(t);
            t -= Time.deltaTime * 10;
            yield return null;
        }
        // Clears the coroutine handle and hides the overlays once the fade ends.
        StopEffects();
    }

    protected virtual IEnumerator SkillUsedEffectCoroutine()
    {
        float t = 1;
        while (t > 0)
        {
            skillMaskOverlay.SetImageAlpha(t);
            // At 12 per second, this fade lasts about 0.083 s.
            t -= Time.deltaTime * 12;
            yield return null;
        }
        StopEffects();
    }

    protected virtual IEnumerator SkillToggleEffectCoroutine()
    {
        rotationFXEffect.transform.parent.gameObject.SetActive(true);

        // This never ends on its own; it spins at 540 degrees per second until StopEffects or
        // OnDisable stops it.
        while (true)
        {
            rotationFXEffect.transform.eulerAngles = new Vector3(0, 0,
                                                                 rotationFXEffect.transform.eulerAngles.z + 180 * Time.deltaTime * 3);
            yield return null;
        }
    }

    #endregion

    #region chargeIcon

    /// <summary>
    /// Wraps one pip object and its fill image, which is the first Image found on the object or its
    /// children, inactive ones included.
    /// </summary>
    protected class ChargeIcon
    {
        [SerializeField]
        GameObject iconObject;
        [SerializeField]
        Image iconFill;

        public ChargeIcon(GameObject iconObj)
        {
            this.iconObject = iconObj;
            this.iconFill = iconObject.GetComponentInChildren<Image>(true);
        }

        public void SetEnabled(bool v)
        {
            iconObject.SetActive(v);
        }

        public void SetFill(bool v)
        {
            iconFill.gameObject.SetActive(v);
        }
    }

    #endregion

    }
