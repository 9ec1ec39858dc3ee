/*
 * Shows a text for a given number of seconds and then deactivates itself; calling DisplayMessage
 * again restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMessageHUD : MonoBehaviour
{

    public Text messageText;

    private float counter;
    private float fadeTime;


    private void Awake()
    {
        gameObject.SetActive(false);
    }
    public void DisplayMessage(string message, float time)
    {
        counter = 0f;
        messageText.text = message;
        fadeTime = time;

        gameObject.SetActive(true);
    }

    private void Update()
    {
        // Update runs only while the message is shown, so the timer is idle in between.
        counter += Time.deltaTime;
        if (counter > fadeTime)
        {
            counter = 0f;
            gameObject.SetActive(false);
        }
    }
}
