/*
 * Shows the local character's HUD: a portrait, a health bar with a slower "delayed" bar behind it
 * and tick separators, five skill slots plus an ultimate slot, and a skill description popup.
 * SetCharacterHUD stores the target character, rebuilds the separators, portrait and skill slots
 * from it, and then activates the HUD. After that, Update and SetCharacterHealthOverlay keep the
 * two health bars in step. Awake sets the static singleton and hides the HUD until a character is
 * assigned.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class GameCharacterHUD : MonoBehaviour
{
    #region Variables

    /// Singleton
    public static GameCharacterHUD singleton;

    /// Reference
    public const int maxSkillsSlots = 5;
    /// <summary>
    /// Amount of health each separator tick on the health bar stands for.
    /// </summary>
    public const int healthSeparatorSteps = 10;
    [ReadOnly]
    private CharacterBase targetCharacter;

    /// Decoration
    [SerializeField]
    [Space(5)]
    private bool ultimateDecorationEnabled;
    [SerializeField]
    private bool characterInfoDecorationEnabled;
    [SerializeField]
    private bool actionBarDecorationEnabled;


    /// Prefabs
    #region Prefabs

    /// Fields    
    #region Fields

    [SerializeField, Header("Reference")]
    public Image ultimateHUD;
    [SerializeField]
    private SkillHudUltimate ultimateSkillHud;
    [SerializeField]
    public Image ultimateHUD_Decoration;
    [SerializeField]
    public Image ultimateIcon;

    [SerializeField, Space(10)]
    public Image characterHUD;
    [SerializeField]
    public Image characterHUD_Decoration;
    [SerializeField]
    public Image characterImage;
    [SerializeField]
    public Image characterHealthBar;
    [SerializeField]
    public Image characterDelayedHealthBar;

    [SerializeField, Space(10)]
    public Image skillsHUD;
    [SerializeField]
    public Image skillsHUD_Decoration;
    [SerializeField]
    public Transform skillsHUDHolder;

    [SerializeField, Space(10)]
    SkillDescriptionHud skillDescriptionHud;

    #endregion

    #endregion

    /// Configuration
    #region Configuration

    [Range(0, 1), Header("Configuration")]
    [SerializeField]
    private float hudScale = 0.6f;
    [SerializeField, Range(0, 2)]
    private float delayedHealthBarSpeed = 0.3f;

    #endregion

    #region Prefabs

    [SerializeField, Header("Prefabs")]
    private GameObject skillHUDPrefab;
    [SerializeField]
    private GameObject healthSeparatorPrefab;

    #endregion

    /// Reference
    #region Reference

    private SkillHud[] _skillsHuds;
    /// <summary>
    /// Null until the first SetCharacterHUD call; then it holds the five generated slots followed
    /// by the ultimate slot.
    /// </summary>
    public SkillHud[] skillsHuds
    {
        get
        {
            return _skillsHuds;
        }
    }

    #endregion

    #endregion



    #region Unity functions

    private void Awake()
    {
        singleton = this;
        // Deactivating the object here also stops Update until SetCharacterHUD reactivates it.
        gameObject.SetActive(false);
        skillDescriptionHud.gameObject.SetActive(false);
    }
    private void Update()
    {
        // This only shrinks the delayed bar; SetCharacterHealthOverlay raises it on a heal.
        if (characterDelayedHealthBar.fillAmount > characterHealthBar.fillAmount)
        {
            characterDelayedHealthBar.fillAmount -= (delayedHealthBarSpeed) * Time.deltaTime;
        }
    }

    #endregion


    #region HUD

    public void SetCharacterHUD(CharacterBase character)
    {
        // Must be set before the helpers below, since all of them read it.
        targetCharacter = character;

        SetCharacterHealthSeparators();
        SetCharacterImage();
        SetSkillsHud();
        gameObject.SetActive(true);
    }
    public void Hide(bool v)
    {
        skillDescriptionHud.HideSkillDescription();
        // Passing true hides the HUD and false shows it; the description popup is closed either
        // way.
        gameObject.SetActive(!v);
    }
    /// <summary>
    /// amount is a 0..1 fill fraction. On damage only the main bar drops and Update lets the
    /// delayed bar catch up; on a heal the delayed bar jumps up too, so it never sits below current
    /// health.
    /// </summary>
    public void SetCharacterHealthOverlay(float amount)
    {
        characterHealthBar.fillAmount = amount;

        if (characterHealthBar.fillAmount > characterDelayedHealthBar.fillAmount)
        {
            characterDelayedHealthBar.fillAmount = characterHealthBar.fillAmount;
        }
    }
    private void SetCharacterHealthSeparators()
    {
        // Removes every child of the health bar left over from a previous character before new
        // ticks are placed.
        for (int i = characterHealthBar.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(characterHealthBar.transform.GetChild(i).gameObject);
        }
        RectTransform rTransform = characterHealthBar.transform as RectTransform;
        // A tick goes at each multiple of healthSeparatorSteps below maxHealth. For maxHealth 35,
        // ticks sit at 10, 20 and 30, that is at 10/35, 20/35 and 30/35 of the bar's width; with
        // maxHealth 10 or less none are made.
        for (int i = healthSeparatorSteps; i < targetCharacter.maxHealth; i += healthSeparatorSteps)
        {
            GameObject separator = Instantiate(healthSeparatorPrefab);
            separator.transform.SetParent(characterHealthBar.transform);
            // SetParent keeps world scale by default, so local scale is reset to match the bar.
            separator.transform.localScale = Vector3.one;
            (separator.transform as RectTransform).anchoredPosition = new Vector2(rTransform.rect.width * ((float)i / (float)targetCharacter.maxHealth), 0);
        }

    }
    private void SetCharacterImage()
    {
        // The portrait is looked up by the character's characterID in the shared character data
        // table.
        characterImage.sprite = TeleportBrawlData.CharactersData.characters[targetCharacter.characterID].characterPortrait;
    }

    #endregion

    #region SkillsHUD

    private void SetSkillsHud()
    {
        // The old generated slots are destroyed before the array is rebuilt.
        DestroySkillsHuds();

        //last hud position is the ultimate skill
        _skillsHuds = new SkillHud[maxSkillsSlots + 1];
        // Each generated slot is bound to input skills[i] and shows that input's key name.
        for (int i = 0; i < maxSkillsSlots; i++)
        {
            GameObject newSlot = Instantiate(skillHUDPrefab);
            SkillHud hud = newSlot.GetComponent<SkillHud>();

            _skillsHuds[i] = hud;

            hud.transform.SetParent(skillsHUDHolder);
            hud.transform.localScale = Vector3.one;
            hud.skillInputButton = GameInputManager.controls.skills[i];
            hud.inputText.text = hud.skillInputButton.keyName;
        }

        //ultimate
        _skillsHuds[maxSkillsSlots] = ultimateSkillHud;
        // The ultimate slot is the scene's own ultimateSkillHud, bound to the input after the
        // regular ones.
        ultimateSkillHud.skillInputButton = GameInputManager.controls.skills[maxSkillsSlots];

        int slot = 0;
        // slot moves with i, so a null skill leaves its slot hidden rather than shifting later
        // skills down. More than maxSkillsSlots main skills would run past the generated slots.
        for (int i = 0; i < targetCharacter.mainSkills.Length; i++)
        {
            SkillBase skillBase = targetCharacter.mainSkills[i];
            if (skillBase != null)
            {
                _skillsHuds[slot].SetSkillHud(skillBase);
            }
            else
            {
                _skillsHuds[slot].Hide();
            }
            slot++;
        }
        // Hides the slots past the end of mainSkills. With mainSkills [A, null, C], slots 3 and 4
        // are hidden here, while slot 1 was already hidden above.
        for (; slot < maxSkillsSlots; slot++)
        {
            _skillsHuds[slot].Hide();
        }

        //Ultimate
        if (targetCharacter.skillUltimate == null)
        {
            // The whole ultimate panel is hidden when the character has no ultimate.
            ultimateHUD.gameObject.SetActive(false);
        }
        else
        {
            ultimateHUD.gameObject.SetActive(true);
            ultimateSkillHud.inputText.text = ultimateSkillHud.skillInputButton.keyName;

            // An ultimate slot kept from a previous character already holds a skill, so it is
            // swapped with Replace instead of being set up fresh.
            if (ultimateSkillHud.skillBase == null)
            {
                ultimateSkillHud.SetSkillHud(targetCharacter.skillUltimate);
            }
            else
            {
                ultimateSkillHud.Replace(targetCharacter.skillUltimate);
            }
        }
    }
    private void DestroySkillsHuds()
    {
        if (_skillsHuds != null)
        {
            // Only the generated slots are destroyed; the last entry is the scene's
            // ultimateSkillHud, which is reused.
            for (int i = 0; i < maxSkillsSlots; i++)
            {
                Destroy(_skillsHuds[i].gameObject);
            }
            _skillsHuds = null;
        }
    }

    #endregion

    #region Auxiliar functions

    public void ShowSkillDescription(SkillBase skill)
    {
        skillDescriptionHud.ShowSkillDescription(skill);
    }
    public void HideSkillDescription()
    {
        skillDescriptionHud.HideSkillDescription();
    }
    private void UpdateHUDInputKeys()
    {
    }

    #endregion

    /// <summary>
    /// Runs in the editor when inspector values change, applying hudScale and the decoration
    /// toggles at once; every panel and decoration reference must be assigned.
    /// </summary>
    private void OnValidate()
    {
        ultimateHUD.transform.localScale = new Vector3(hudScale, hudScale, hudScale);
        characterHUD.transform.localScale = new Vector3(hudScale, hudScale, hudScale);
        skillsHUD.transform.localScale = new Vector3(hudScale, hudScale, hudScale);

        ultimateHUD_Decoration.gameObject.SetActive(ultimateDecorationEnabled);
        characterHUD_Decoration.gameObject.SetActive(characterInfoDecorationEnabled);
        skillsHUD_Decoration.gameObject.SetActive(actionBarDecorationEnabled);
    }
}
