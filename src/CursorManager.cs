/*
 * Draws a custom cursor on a canvas that persists across scenes and moves it to the mouse every
 * frame. Hit and kill confirm images are set to full alpha and then fade. SetGameCursor and
 * SetDefaultCursor switch between this cursor and the system cursor by turning this object on and
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorManager : MonoBehaviour {

    public static CursorManager singleton;

    [SerializeField]
    [Header("Reference")]
    private RectTransform cursorCanvas;
    [SerializeField]
    private Transform cursorPositioner;
    [SerializeField]
    private Image cursorCastBar;
    [SerializeField]
    private Image hitConfirmImage;
    [SerializeField]
    private Image killConfirmImage;

    [SerializeField]
    [Header("Config")]
    private float fadeSpeed = 1.5f;

    void Awake()
    {
        AuxiliarMethods.SetImageAlpha(hitConfirmImage, 0);
        AuxiliarMethods.SetImageAlpha(killConfirmImage, 0);

        // Deactivates the object, so Update does not run until SetGameCursor is called.
        SetDefaultCursor();
        DontDestroyOnLoad(gameObject);
        singleton = this;
    }

    void Update()
    {
        SetToCursorPosition(cursorPositioner);

        if (hitConfirmImage.color.a > 0)
        {
            Color nextColor = hitConfirmImage.color;
            // Example: fadeSpeed 1.5 takes a full flash to zero in about 0.67 s. The last step can
            // leave alpha slightly below 0, which stops the fade.
            nextColor.a -= Time.deltaTime * fadeSpeed;
            hitConfirmImage.color = nextColor;
        }

        if (killConfirmImage.color.a > 0)
        {
            Color nextColor = killConfirmImage.color;
            nextColor.a -= Time.deltaTime * fadeSpeed;
            killConfirmImage.color = nextColor;
        }
    }

    private void SetToCursorPosition(Transform targetTransform)
    {
        Vector2 cusrsorPositionAdjusted;

        // A null camera fits a Screen Space Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(cursorCanvas, Input.mousePosition, null, out cusrsorPositionAdjusted);
        targetTransform.localPosition = cusrsorPositionAdjusted;
    }

    public void CursorHitConfirm()
    {
        AuxiliarMethods.SetImageAlpha(hitConfirmImage, 1);        
    }

    public void CursorKillConfirm()
    {
        AuxiliarMethods.SetImageAlpha(killConfirmImage, 1);
    }

    public void SetGameCursor()
    {
        SetCastBarAmount(0);
        // The cast bar is cleared first, so a bar left from an earlier game isn't shown.
        gameObject.gameObject.SetActive(true);
        Cursor.visible = false;
    }

    public void SetDefaultCursor()
    {
        gameObject.gameObject.SetActive(false);
        Cursor.visible = true;
    }

    public void SetCastBarAmount(float v)
    {
        cursorCastBar.fillAmount = v;

        // Only exactly 0 hides the bar; any other value shows it at that fill.
        if (v == 0)
            cursorCastBar.enabled = false;
        else
            cursorCastBar.enabled = true;
    }
}
