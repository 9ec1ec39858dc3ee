/*
 * A one-shot prompt. Set shows a message, sets the input type and stores a callback; the confirm
 * button passes the typed text to that callback and then destroys the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputMessageCanvas : MonoBehaviour
{
    public Text messageDisplay;
    public InputField input;

    System.Action<string> confirmationCallback;

    public void Set(string message, InputField.ContentType inputType, System.Action<string> callback)
    {
        messageDisplay.text = message;
        input.contentType = inputType;

        confirmationCallback = callback;
    }

    public void ConfirmationButton()
    {
        if (confirmationCallback != null)
        {
            confirmationCallback(input.text);
        }

        Destroy(gameObject);
    }
}
