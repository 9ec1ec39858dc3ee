/*
 * Fades a building's roof overlay sprites out while a watched character is inside the area and
 * back in when none is, stepping alpha once per physics tick. The static clearVision flag makes
 * every building fade out. Otherwise, without teams, only the camera's target character counts,
 * and with teams any alive ally does. Whether a character is inside comes from the box test
 * inherited from GameArea.
 */
using UnityEngine;

/// <summary>
/// Building class that hides in sight.
/// </summary>
public class BuildingArea : GameArea 
{
    [Header("Config")]
    public SpriteRenderer buildingOverlayRender;
    public SpriteRenderer[] subOverlays;

    /// <summary>
    /// Alpha change per second. Each fixed step moves alpha by fadeSpeed * Time.fixedDeltaTime,
    /// e.g. 2.2 * 0.02 = 0.044, so a full fade from 1 to 0 takes about 23 steps.
    /// </summary>
    public float fadeSpeed = 2.2f;

    void FixedUpdate()
    {
        if (BuildingArea.clearVision)
        {
            FadeOut();
        }
        else if (GameModeBase.singleton != null)
        {
            if (!GameModeBase.singleton.hasTeams)
            {
                // With no camera or no target character, neither fade runs and the overlays keep
                // their current alpha.
                if (DynamicCamera.singleton != null && DynamicCamera.singleton.targetCharacter != null)
                {
                    if (isCharacterInside(DynamicCamera.singleton.targetCharacter))
                    {
                        FadeOut();
                    }
                    else
                    {
                        FadeIn();
                    }
                }
            }
            else
            {
                bool allyInside = false;                
                for (int i = 0; i < Manager.singleton.AliveCharacters.Count; i++)
                {
                    // Stops at the first ally found inside, so the fade runs once per tick;
                    // calling it for several allies would multiply its speed.
                    if (Manager.singleton.AliveCharacters[i].playerManager.isAllyToMe() && isCharacterInside(Manager.singleton.AliveCharacters[i]))
                    {
                        allyInside = true;
                        FadeOut();
                        break;
                    }
                }
                if (!allyInside)
                {
                    FadeIn();
                }
            }
        }
    }

    void FadeOut()
    {
        if (buildingOverlayRender.color.a > 0.0f)
        {
            buildingOverlayRender.color = new Color(buildingOverlayRender.color.r, buildingOverlayRender.color.g, buildingOverlayRender.color.b, buildingOverlayRender.color.a - fadeSpeed * Time.fixedDeltaTime);
        }
        foreach (SpriteRenderer renderer in subOverlays)
        {
            if (renderer.color.a > 0.0f)
            {
                renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, renderer.color.a - fadeSpeed * Time.fixedDeltaTime);
            }
        }
    }

    void FadeIn()
    {
        if (buildingOverlayRender.color.a < 1.0f)
        {
            buildingOverlayRender.color = new Color(buildingOverlayRender.color.r, buildingOverlayRender.color.g, buildingOverlayRender.color.b, buildingOverlayRender.color.a + fadeSpeed * Time.fixedDeltaTime);
        }
        foreach (SpriteRenderer renderer in subOverlays)
        {
            if (renderer.color.a < 1.0f)
            {
                renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, renderer.color.a + fadeSpeed * Time.fixedDeltaTime);
            }
        }
    }

    public static bool clearVision = false;
}
