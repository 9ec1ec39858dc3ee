/*
 * Kill feed entry that stays visible for messageTime minus messageFadeTime seconds, then fades its
 * texts and icon over messageFadeTime and destroys itself. With values 5 and 1, it shows for four
 * seconds and fades for one.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class KillInfoHud : MonoBehaviour
{
    public Text killerField;
    public Text victimField;
    public Image iconField;

    #region Unity Functions

    public virtual void Start()
    {
        StartCoroutine(MessageCoroutine());
    }

    #endregion
    /// Fade Lifetime
    #region Fade Lifetime

    protected virtual IEnumerator MessageCoroutine()
    {
        yield return new WaitForSeconds(GameChatManager.singleton.messageTime - GameChatManager.singleton.messageFadeTime);

        float fadeSteps = 1f / GameChatManager.singleton.messageFadeTime;
        // The loop ends only when the killer text's alpha reaches 0.01, so all three parts should
        // start at equal alpha.
        while (killerField.color.a > 0.01)
        {
            killerField.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            victimField.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);
            iconField.color -= new Color(0f, 0f, 0f, fadeSteps * Time.deltaTime);

            yield return null;

        }
        Destroy(gameObject);
    }

    #endregion
}
