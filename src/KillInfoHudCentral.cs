/*
 * Central kill banner played one at a time through GameHUD.playbackList. It waits until its killer
 * text is nearly opaque, holds for 2.5 seconds, and fades every part at 4 alpha per second. It
 * then removes itself from the head of the queue, starts the next banner and destroys itself.
 */
using System.Collections;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class KillInfoHudCentral : KillInfoHud 
{
    public Image killerOuterIcon;
    public Image victimOuterIcon;

    public Image killerCharPortrait;
    public Image victimCharPortrait;

    public Text killDescription;

    GameHUD hud;

    private void Awake()
    {
        // GameHUD.singleton must already exist when the banner is created.
        hud = GameHUD.singleton;
    }

    #region Unity Functions

    /// <summary>
    /// Left empty so the base timer does not run; playback starts from Init or from the previous
    /// banner.
    /// </summary>
    public override void Start()
    {
    }

    public void Init()
    {
        // Starts at once only when no banner is queued; otherwise it waits in the list.
        if (hud.playbackList.Count < 1)
        {
            StartCoroutine(MessageCoroutine());
        }
        hud.playbackList.Add(this);
    }

    #endregion
    /// Fade Lifetime
    #region Fade Lifetime

    protected override IEnumerator MessageCoroutine()
    {
        // At 4 per second, a fully opaque banner fades out in about a quarter second.
        float fadeSteps = 4;

        while (killerField.color.a < 0.99f)
        {
            yield return null;
        }
        yield return new WaitForSeconds(2.5f);

        while (killerField.color.a > 0.01)
        {
            killerField.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            victimField.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            killerOuterIcon.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            victimOuterIcon.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            killerCharPortrait.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            victimCharPortrait.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            killDescription.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            yield return null;
        }
        
        // This banner is the head, since only the head is ever started.
        hud.playbackList.RemoveAt(0);
        if (hud.playbackList.Count > 0)
        {
            hud.playbackList[0].StartCoroutine(hud.playbackList[0].MessageCoroutine());
        }

        Destroy(gameObject);
    }

    #endregion
}
