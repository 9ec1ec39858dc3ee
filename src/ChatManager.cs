/*
 * Runs the in-game chat: outgoing text leaves as network events, and incoming text becomes colored
 * rich-text lines spawned as prefab instances under a holder. All-chat is addressed to every peer,
 * while team chat goes only to the server and is shown locally at once. A mode flag, flipped by
 * ChangeMessageMode, drives the mode label, and OnValidate turns the inspector colors into the hex
 * strings used in the color tags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UnityEngine.Networking;
using Bolt;

public class ChatManager : MonoBehaviour {
    [Header("Fields")]
    public InputField chatInput;
    public Transform messageHolder;
    public ScrollRect scrollRectChat;
    public Text messageTypeText;

    [Header("Prefabs")]
    public GameObject messagePrefab;

	[Header("Config")]

    [Space(10)]
    public Color messageColor;
    public Color systemMessageColor;
    public Color noTeamPlayerColor;

    /// <summary>
    /// Filled by OnValidate from the Color fields above, so editing a color in the inspector
    /// regenerates its hex string.
    /// </summary>
    [ReadOnly]
    public string messageColorHEX;
    [ReadOnly]
    public string systemMessageColorHEX;
    [ReadOnly]
    public string noTeamPlayerColorHEX;
    [ReadOnly]
    public string[] teamPlayerColorHEX = new string[2];

    bool _messageTypeTeam; //False = all chat, true = team chat only
    /// <summary>
    /// Read-only from outside; the flag changes only through ChangeMessageMode, which keeps the
    /// label in sync.
    /// </summary>
    public bool messageTypeTeam {
        get {
            return _messageTypeTeam;
        }
    }

    protected virtual void Awake()
    {
        // Sets the label for the default all-chat mode before the first message can be typed.
        MessageModeTextUpdate();
    }

    protected virtual void Update()
    {

    }

    /// <summary>
    /// Sends nothing if there is no local player; the event carries the sender's network id and
    /// adds no local line here, unlike the team path.
    /// </summary>
    public virtual void SendMessageOverNetwork(string message)
    {
        if (PlayerManager.my != null) 
        {
            ChatMessage ev = ChatMessage.Create(GlobalTargets.Everyone);
            ev.playerNetworkID = PlayerManager.my.entity.networkId;
            ev.Message = message;
            ev.Send();
        }
    }

    public virtual void SendTeamMessageOverNetwork(string message)
    {
        if (PlayerManager.my != null)
        {
            ChatTeamMessage ev = ChatTeamMessage.Create(GlobalTargets.OnlyServer);
            ev.playerNetworkID = PlayerManager.my.entity.networkId;
            ev.Message = message;
            ev.Send();
            // The team event goes only to the server, so the sender's own line is added here
            // directly.
            ReceiveTeamMessage(PlayerManager.my, message);
        }
    }

    /// <summary>
    /// Builds "name: text", passing the name through ColorPlayer with the sender's team and
    /// wrapping the text in the message color.
    /// </summary>
    public virtual void ReceiveMessage(PlayerManager playerSender, string messageReceived)
    {
        //Message is sent to the current player

        string playerName = ColorPlayer(playerSender.playerName + ": ",playerSender.state.playerTeam);
        string message = ColorMessage(messageReceived, messageColorHEX);
        AddMessage(playerName + message);
    }

    public virtual void ReceiveTeamMessage(PlayerManager playerSender, string messageReceived)
    {
        string playerName = ColorPlayer(Localization.game.teamChatMessagePrefix + playerSender.playerName + ": ", playerSender.state.playerTeam);
        string message = ColorMessage(messageReceived, messageColorHEX);
        AddMessage(playerName + message);
    }

    public virtual void ReceiveSystemMessage(string messageReceived)
    {
        string message = ColorMessage(messageReceived, systemMessageColorHEX);
        AddMessage(message);
    }

    public virtual void AddMessage(string message)
    {
        scrollRectChat.enabled = false;

        // The scroll rect is disabled while the line is spawned and turned back on right after.
        AddMessage(message, messageHolder);

        scrollRectChat.enabled = true;
    }

    public virtual Text AddMessage(string message, Transform holder)
    {
        GameObject messageUI = Instantiate(messagePrefab);
        // SetParent keeps world scale by default, so the next line resets the local scale to one.
        messageUI.transform.SetParent(holder);
        messageUI.transform.localScale = Vector3.one;
        // The prefab needs a Text component on its root, or the next line fails on a null
        // reference.
        Text text = messageUI.GetComponent<Text>();
        text.text = message;
        return text;
    }

    protected virtual string ColorMessage(string message, string colorHex)
    {
        // Example: "hi" with "#FFFFFFFF" gives "<color=#FFFFFFFF>hi</color>".
        return "<color=" + colorHex + ">" + message + "</color>";
    }

    public virtual string ColorPlayer(string message,int team)
    {
        // The base version returns the text uncolored; it is virtual so a subclass can color by
        // team.
        return message;
    }

    public void ChangeMessageMode()
    {
        _messageTypeTeam = !_messageTypeTeam;
        MessageModeTextUpdate();
    }

    protected virtual void MessageModeTextUpdate()
    {
        if(messageTypeTeam)
        {
            messageTypeText.text = Localization.game.teamChatMessagePrefix;
        }
        else
        {
            messageTypeText.text = Localization.game.allChatMessagePrefix;
        }
    }

    public virtual bool isChatActive()
    {
        // Chat counts as active only while the input field is the selected UI object.
        return (EventSystem.current.currentSelectedGameObject == chatInput.gameObject);
    }

    protected virtual void OnValidate()
    {
        // ToHtmlStringRGBA gives eight hex digits without '#', so opaque white becomes
        // "#FFFFFFFF".
        messageColorHEX = "#" + ColorUtility.ToHtmlStringRGBA(messageColor);
        systemMessageColorHEX = "#" + ColorUtility.ToHtmlStringRGBA(systemMessageColor);
        noTeamPlayerColorHEX = "#" + ColorUtility.ToHtmlStringRGBA(noTeamPlayerColor);
        
        for (int i = 0; i < teamPlayerColorHEX.Length; i++)
        {
            teamPlayerColorHEX[i] = "#" + ColorUtility.ToHtmlStringRGBA(AuxiliarMethods.GetTeamColor(i));
        }
    }
}
