/*
 * Fills a tooltip panel that describes a skill: its name, its cast type placed before the
 * description, its cooldown and its targeting type. The property labels are tinted by a rich-text
 * colour tag. Labels come from Localization.game. The panel is activated and its layout rebuilt at
 * once, so it fits the new text in the same frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillDescriptionHud : MonoBehaviour {

    public RectTransform layout;
    public Text skillName;
    public Text description;
    public Text cooldown;
    public Text type;

    /// <summary>
    /// These two strings wrap a property label; for example, label plus ":&lt;/color&gt; " plus
    /// "3s" gives a coloured label followed by the plain value.
    /// </summary>
    string _skillPropertiesHexColor = "<color=#E6A800FF>";
    string _skillPropertiesHexColorEnd = ":</color> ";


	public void ShowSkillDescription(SkillBase skill)
    {
        // A null skill leaves the panel in whatever state it was in.
        if (skill == null)
            return;

        skillName.text = skill.skillName;

        // A cast type not listed below leaves the prefix empty, so only the description shows.
        string castTypeName = string.Empty;
        switch (skill.skillCastType)
        {
            case SkillBase.SkillCastType.click:
                castTypeName = Localization.game.skillCastTypeClick;
                break;
            case SkillBase.SkillCastType.hold:
                castTypeName = Localization.game.skillCastTypeHold;
                break;
            case SkillBase.SkillCastType.toggle:
                castTypeName = Localization.game.skillCastTypeToggle;
                break;
        }
        // The cast type text is joined directly to the description with no separator.
        description.text = castTypeName + skill.skillDescription;

        cooldown.text = _skillPropertiesHexColor + Localization.game.cooldown + _skillPropertiesHexColorEnd + skill.cooldownTime.ToString() + "s";
        // The cooldown line is built either way, but it is shown only when the cooldown is above
        // zero.
        cooldown.gameObject.SetActive(skill.cooldownTime > 0);

        string skillTypeName = string.Empty;
        switch (skill.skillType)
        {
            case SkillBase.SkillType.selfCast:
                skillTypeName = Localization.game.selfCast;
                break;
            case SkillBase.SkillType.targetPosition:
                skillTypeName = Localization.game.targetPosition;
                break;
            case SkillBase.SkillType.targetEntity:
                skillTypeName = Localization.game.targetObject;
                break;
            case SkillBase.SkillType.targetEnemy:
                skillTypeName = Localization.game.targetEnemy;
                break;
            case SkillBase.SkillType.targetAlly:
                skillTypeName = Localization.game.targetAlly;
                break;
            case SkillBase.SkillType.block:
                skillTypeName = Localization.game.block;
                break;
            case SkillBase.SkillType.passive:
                skillTypeName = Localization.game.passive;
                break;
        }
        type.text = _skillPropertiesHexColor + Localization.game.skillType + _skillPropertiesHexColorEnd + skillTypeName;

        gameObject.SetActive(true);
        // Running this after the text is set and the object activated makes the panel's size match
        // the new content right away, rather than on a later layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(layout);
    }

    public void HideSkillDescription()
    {
        gameObject.SetActive(false);
    }
}
