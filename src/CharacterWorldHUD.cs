/*
 * Floating per-character HUD on the world canvas that shows a name, a health bar with a trailing
 * bar behind it, a cast bar and a fading status text. characterBase must be assigned before Start,
 * which reparents the HUD and finds the character's TrueCenter child. Update then tracks that
 * point and animates the status text and the trailing bar, while callers push values through the
 * public setters.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterWorldHUD : MonoBehaviour
{

    [SerializeField]
    Text playerNameField;

    [SerializeField]
    Text playerStatusEffect;

    [SerializeField]
    GameObject castBarObject;

    [SerializeField]
    GameObject hiderObject;

    [SerializeField]
    Image castBarOverlay;

    [SerializeField]
    Slider worldHealthUI;

    [SerializeField]
    Image worldHealthUIFill;

    [SerializeField]
    Slider delayedWorldHealthUI;

    [SerializeField]
    Image delayedWorldHealthUIFill;

    /// <summary>
    /// Rate, in slider units per second, at which the trailing bar drains toward the current
    /// health.
    /// </summary>
    private float delayedHealthBarSpeed = 0.2f;

    private float delayedHealthBarOpacity = 0.4f;

    [System.NonSerialized]
    public CharacterBase characterBase;

    [System.NonSerialized]
    public Transform trueCenter;

    void Awake()
    {
        castBarObject.SetActive(false);
        playerStatusEffect.gameObject.SetActive(false);
    }

    void Start()
    {
        transform.SetParent(GameHUD.singleton.canvasWorld);
        playerNameField.text = characterBase.playerManager.playerName;
        trueCenter = characterBase.gameObject.transform.Find("TrueCenter").transform;

        if (characterBase.isMine)
        {
            worldHealthUI.gameObject.SetActive(false);
            playerNameField.enabled = false;
        }

        if (GameModeBase.singleton.hasTeams)
        {
            Color teamColor = AuxiliarMethods.GetTeamColor(characterBase.playerManager.playerTeam);
            playerNameField.color = teamColor;
            worldHealthUIFill.color = teamColor;
            // The trailing bar uses the team colour at 40% of its alpha, so it shows as a faint
            // band behind the main fill.
            delayedWorldHealthUIFill.color = new Color(teamColor.r, teamColor.g, teamColor.b, teamColor.a * delayedHealthBarOpacity); 
        }
    }

    void Update()
    {
        // Placed at the TrueCenter x and 0.9 units below the top of the character's collider.
        transform.position = new Vector2(trueCenter.position.x, characterBase.characterCollider.bounds.max.y - 0.9f);
        if (playerStatusEffect.gameObject.activeSelf)
        {
            fadeStatusText(1);
        }
        if (delayedWorldHealthUI.value > worldHealthUI.value)
        {
            // Example: health dropping from 0.8 to 0.5 leaves the trailing bar draining for 1.5
            // seconds at 0.2 per second.
            delayedWorldHealthUI.value -= delayedHealthBarSpeed * Time.deltaTime;
        }
    }

    public void SetCastBarAmount(float t)
    {
        castBarOverlay.fillAmount = t;
        if (t == 0)
        {
            castBarObject.SetActive(false);
        }
        else
        {
            castBarObject.SetActive(true);
        }
    }

    public void SetLifeAmount(float x)
    {
        worldHealthUI.value = x;
        // When health rises, the trailing bar jumps up with it, so it is not left below the
        // current value.
        if (worldHealthUI.value > delayedWorldHealthUI.value)
        {
            delayedWorldHealthUI.value = worldHealthUI.value;
        }
    }

    public void ShowStatusEffectText(string message, Color color)
    {
        playerStatusEffect.gameObject.SetActive(true);
        playerStatusEffect.text = message;
        playerStatusEffect.color = color;
    }

    void fadeStatusText(float fadeSpeed)
    {
        // Once alpha reaches 0.01 or less, the text is hidden and reset to opaque white.
        if (playerStatusEffect.color.a > 0.01f)
        {
            playerStatusEffect.color -= new Color(0, 0, 0, fadeSpeed * Time.deltaTime);
        }
        else
        {
            playerStatusEffect.gameObject.SetActive(false);
            playerStatusEffect.color = Color.white;
        }
    }

    public void Hide(bool v)
    {
        hiderObject.SetActive(!v);
    }
}
