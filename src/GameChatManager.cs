/*
 * Chat UI on top of ChatManager. Enter opens an input field and the history panel, and Enter again
 * sends any typed text and closes them, while Tab cycles the message mode during typing. While
 * chat is closed, new messages appear in a separate holder, where each one fades and is destroyed
 * after a few seconds. Every message is also added to the history.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Chat History Manager - Chat history storage locally and UI comunication with chat manager
/// </summary>
public class GameChatManager : ChatManager {

    public static GameChatManager singleton;

    [Header("Custom")]
    [Space(10)]
    public Transform historyMessageHolder;
    public GameObject chatHistory;

    public RectTransform historyLayout;
    public RectTransform messageLayout;

    public float messageTime = 5f;
    public float messageFadeTime = 2f;

    bool chatActive = false;

    protected override void Awake()
    {
        base.Awake();

        singleton = this;
        ChatSetActive(false);
    }

    protected override void Update()
    {
        // If the field is shown but has lost focus, for example from a click elsewhere, the chat
        // closes without sending.
        if (EventSystem.current.currentSelectedGameObject == chatInput.gameObject)
        {
            //while active tab switches the chat term
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                ChangeMessageMode();
            }
        }
        else if (chatInput.gameObject.activeSelf)
        //else if input is inactive but is shown reset to default state
        {
            ChatSetActive(false);
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (!chatInput.gameObject.activeSelf)
            {
                //enter activates chat field to write a message
                ChatSetActive(true);
                chatInput.Select();
            }
            else
            {
                //check for message deactives chat field
                EventSystem.current.SetSelectedGameObject(null);
                ChatSetActive(false);
                if (chatInput.text != string.Empty)
                {
                    // messageTypeTeam decides whether the text goes only to the team or to
                    // everyone.
                    if (messageTypeTeam)
                    {
                        SendTeamMessageOverNetwork(chatInput.text);
                    }
                    else
                    {
                        SendMessageOverNetwork(chatInput.text);
                    }
                    //clean message
                    chatInput.text = string.Empty; 
                }
            }
        }
        base.Update();
    }

    /// <summary>
    /// The history panel and the transient message holder are shown exclusively: open chat shows
    /// the history, closed chat shows the fading messages.
    /// </summary>
    void ChatSetActive(bool value)
    {
        chatActive = value;
        chatInput.gameObject.SetActive(value);
        
        chatHistory.SetActive(value);
        messageHolder.gameObject.SetActive(!value);

        RebuildLayout();
    }

    void RebuildLayout()
    {
        if (chatActive)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(historyLayout);
        }
        else
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(messageLayout);
        }
    }

    public override void AddMessage(string message)
    {
        AddMessage(message, historyMessageHolder);
        // The copy in messageHolder is the one that fades and is destroyed; the history copy
        // stays.
        StartCoroutine(MessageCoroutine(AddMessage(message, messageHolder)));
        RebuildLayout();
    }

    public override string ColorPlayer(string message, int team)
    {
        if (GameModeBase.singleton.hasTeams)
        {
            // team indexes teamPlayerColorHEX directly, so it must be a valid index into it.
            return ColorMessage(message, teamPlayerColorHEX[team]);
        }
        else
        {
            return ColorMessage(message, noTeamPlayerColorHEX);
        }
    }

    /// <summary>
    /// Returns if it chat UI status is active
    /// </summary>
    public override bool isChatActive()
    {
        return chatActive;
    }

    IEnumerator MessageCoroutine(Text messageText)
    {
        // The message stays fully visible for messageTime - messageFadeTime seconds, 3 with the
        // defaults, then fades over the remaining messageFadeTime.
        yield return new WaitForSeconds(messageTime - messageFadeTime);
        // Alpha drop per second: with messageFadeTime 2, alpha falls by 0.5 per second, so a
        // message starting at 1 fades in about 2 seconds.
        float fadeSteps = 1f / messageFadeTime;
        float a = messageText.canvasRenderer.GetAlpha();
        while (a > 0.01)
        {
            a -= fadeSteps * Time.deltaTime;
            messageText.canvasRenderer.SetAlpha(a);
            yield return null;
        }
        Destroy(messageText.gameObject);
    }

}
