/*
 * An icon slot for one skill in the loadout UI. It starts hidden. Set assigns a skill, moves the
 * slot under a holder and shows it. Pointer enter and exit are forwarded to callbacks supplied by
 * the owner. Unset clears the skill and hides the slot, so isSkillHudActive reports whether a
 * skill is currently assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LoadoutSkillHUD : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public SkillBase skillBase { get { return _skillBase; } }
    /// <summary>
    /// True between Set and Unset.
    /// </summary>
    public bool isSkillHudActive { get { return skillBase != null; } }
    public Image iconImage;

    private SkillBase _skillBase;
    private System.Action<LoadoutSkillHUD> _pointerEnterCallback;
    private System.Action<LoadoutSkillHUD> _pointerExitCallback;

    private void Awake() {
        // Stays hidden until Set activates it.
        gameObject.SetActive(false);
    }

    public void Set(SkillBase skill, Transform holder, System.Action<LoadoutSkillHUD> pointerEnterCallback, System.Action<LoadoutSkillHUD> pointerExitCallback) {
        _skillBase = skill;

        // The skill passed in must be non-null. The icon is only replaced when the skill has one;
        // otherwise the image keeps its previous sprite and color.
        if (skillBase.skillIcon != null) {
            iconImage.sprite = skillBase.skillIcon;
            iconImage.color = Color.white;
        }

        _pointerEnterCallback = pointerEnterCallback;
        _pointerExitCallback = pointerExitCallback;

        transform.SetParent(holder);
        // The scale is reset after reparenting because SetParent keeps world scale by default,
        // which would change the local scale under a scaled holder.
        transform.localScale = Vector3.one;

        gameObject.SetActive(true);
    }

    public void Unset() {
        _skillBase = null;
        gameObject.SetActive(false);
    }
    
    public void OnPointerEnter(PointerEventData eventData) {
        // The callbacks are called without a null check, so Set must have provided non-null
        // callbacks before pointer events reach the slot.
        _pointerEnterCallback(this);
    }

    public void OnPointerExit(PointerEventData eventData) {
        _pointerExitCallback(this);
    }
}
