/*
 * Browses and joins hosted games as a client. Awake starts a Bolt client and sorts the list by
 * latency. When Zeus connects, Refresh requests sessions, and each SessionListUpdated rebuilds and
 * re-sorts the items. The player either enters the selected session, with a password prompt when
 * it has one, or connects directly to a typed address and port.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using Bolt;
using UdpKit;

public class JoinServerMenu : GlobalEventListener
{
    public static JoinServerMenu singleton;

    public InputField ipInputField;
    public InputField portInputField;
    public Transform sessionsListAttach;
    public GameObject sessionListItemPrefab;
    /// <summary>
    /// Indexed by SortType: element 0 must be the name button and element 1 the latency button,
    /// because SetSortType disables sortTypeButtons[(int)stype].
    /// </summary>
    public Button[] sortTypeButtons;

    [Header("Text Fields")]
    public Text manualConnectText;
    public Text connectText;
    public Text enterSessionText;
    public Text refreshText;
    public Text cancelText;
    public Text enterIpAdressText;
    public Text enterportNumberText;

    public enum SortType { name, latency };

    [System.NonSerialized]
    public ushort port = MultiplayerMenu.defaultPort;
    [System.NonSerialized]
    public string ip = "127.0.0.1";

    SortType _sortType;
    [NonSerialized]
    public SessionListItem selectedSessionItem;
    List<SessionListItem> sessionItemsList = new List<SessionListItem>();
    bool isConnectingToSession = false;
    /// <summary>
    /// Deadline in Time.time seconds for a pending session connect, set by EnterSession to the
    /// current time plus sessionConnectTimeout.
    /// </summary>
    float sessionConnectTimemoutTimeEnd;
    float sessionConnectTimeout = 10;

    public SortType sortType
    {
        get
        {
            return _sortType;
        }
    }

    void Update()
    {
        // Gives up only when a session connect is pending, Bolt is running but still not
        // connected, and the deadline has passed.
        if (isConnectingToSession && !BoltNetwork.isConnected && BoltNetwork.isRunning && Time.time > sessionConnectTimemoutTimeEnd)
        {
            isConnectingToSession = false;
            BoltLauncher.Shutdown();
            CanvasCreator.singleton.ConnectionFailed();
        }
    }

    void Awake()
    {
        SetLocalization();
        singleton = this;
        ipInputField.text = ip;
        portInputField.text = port.ToString();
        // The client starts as soon as the menu wakes; ConnectGame and Refresh do nothing until
        // Bolt is running.
        BoltLauncher.StartClient(UdpEndPoint.Any);

        sortTypeButtons[0].onClick.AddListener(SetSortTypeName);
        sortTypeButtons[1].onClick.AddListener(SetSortTypeLatency);
        // _sortType starts at its default, name, so requesting latency counts as a change and
        // updates both the buttons and the order; requesting name here would do nothing.
        SetSortType(SortType.latency);
    }

    void SetLocalization()
    {
        manualConnectText.text = Localization.menus.manualConnect;
        connectText.text = Localization.menus.connect;
        enterSessionText.text = Localization.menus.enterSession;
        refreshText.text = Localization.menus.refresh;
        cancelText.text = Localization.menus.cancel;
        enterIpAdressText.text = Localization.menus.enterIpAdress;
        enterportNumberText.text = Localization.menus.enterPortNumber;
    }

    public void ConnectGame()
    {
        SetFields();

        // Direct connects happen only from a running client; if Bolt is not running or is the
        // server, the click does nothing.
        if (BoltNetwork.isRunning && !BoltNetwork.isServer)
        {
            ConnectToken connectToken = new ConnectToken();

            connectToken.playerName = PlayerData.playerName;
            connectToken.gameVersion = GameData.gameVersion;
            // Direct connects carry no password, so a password-protected host refuses them.
            connectToken.password = string.Empty;

            // UdpIPv4Address.Parse receives the field text as typed; the port has already fallen
            // back to 15937 if unreadable. An unreadable address fails the connect at once.
            UdpIPv4Address address;
            try
            {
                address = UdpIPv4Address.Parse(ip);
            }
            catch (Exception)
            {
                CanvasCreator.singleton.ConnectionFailed();
                return;
            }
            BoltNetwork.Connect(new UdpEndPoint(address, port), connectToken);

            CanvasCreator.singleton.CreateConnectingCanvas();
        }
    }

    public void EnterSession()
    {
        if (selectedSessionItem != null)
        {
            if (selectedSessionItem.sessionToken.hasPassword)
            {
                // The prompt calls EnterSession(string) back with the typed text; a session
                // without a password connects with an empty one.
                CanvasCreator.singleton.CreateInputMessageCanvas().Set(Localization.menus.password, InputField.ContentType.Password, EnterSession);
            }
            else
            {
                EnterSession(string.Empty);
            }
        }
    }

    public void EnterSession(string password)
    {
        // isConnectingToSession blocks a second connect while one is pending; it is cleared by
        // the timeout in Update or by a refused or failed attempt.
        if (selectedSessionItem != null && !isConnectingToSession)
        {
            ConnectToken connectToken = new ConnectToken();

            connectToken.playerName = PlayerData.playerName;
            connectToken.gameVersion = GameData.gameVersion;
            connectToken.password = password;

            BoltNetwork.Connect(selectedSessionItem.session, connectToken);

            CanvasCreator.singleton.CreateConnectingCanvas();

            isConnectingToSession = true;
            // For example, a connect started at Time.time 42 with the 10 second timeout is
            // abandoned by Update on the first frame after 52.
            sessionConnectTimemoutTimeEnd = Time.time + sessionConnectTimeout;
        }
    }

    public void Refresh()
    {
        if (BoltNetwork.isRunning)
        {
            Zeus.RequestSessionList();
        }
    }

    public void Quit()
    {
        BoltLauncher.Shutdown();
        SceneManager.LoadScene("MultiplayerMenu");
    }

    void SetFields()
    {
        ip = ipInputField.text;

        if (!ushort.TryParse(portInputField.text, out port))
        {
            port = MultiplayerMenu.defaultPort;
        }
    }



    public void SelectSessionItem(SessionListItem selected)
    {
        // Only one item shows as selected: the previous one is unhighlighted before the new one is
        // highlighted.
        if (selectedSessionItem != null)
        {
            selectedSessionItem.Unselected();
        }

        selectedSessionItem = selected;
        selected.Selected();
    }

    public void SetSortType(SortType stype)
    {
        // Choosing the current order again does nothing, so sorting reruns only on a change.
        if (sortType != stype)
        {
            _sortType = stype;
            // All buttons are re-enabled, then the chosen order's button is disabled to mark it as
            // active.
            for (int i = 0; i < sortTypeButtons.Length; i++)
            {
                sortTypeButtons[i].interactable = true;
            }

            sortTypeButtons[(int)stype].interactable = false;

            SortSessions();
        }
    }

    public void SortSessions()
    {
        switch (sortType)
        {
            case SortType.latency:
                SortByLatency();
                break;
            case SortType.name:
                SortByName();
                break;
        }
    }

    void SortByName()
    {
        sessionItemsList.Sort((SessionListItem x, SessionListItem y) =>
       {
           // Orders alphabetically by the displayed name text, using string.CompareTo.
           return x.sessionName.text.CompareTo(y.sessionName.text);
       });

        UpdateSessionsList();
    }

    void SortByLatency()
    {
        sessionItemsList.Sort((SessionListItem x, SessionListItem y) =>
        {
            // Lowest latency comes first.
            return x.sessionLatency.CompareTo(y.sessionLatency);
        });

        UpdateSessionsList();
    }

    void UpdateSessionsList()
    {
        // Each item's sibling index becomes its list position, so the on-screen order under
        // sessionsListAttach follows the sorted list.
        for (int i = 0; i < sessionItemsList.Count; i++)
        {
            sessionItemsList[i].transform.SetSiblingIndex(i);
        }
    }

    public void SetSortTypeName()
    {
        SetSortType(SortType.name);
    }

    public void SetSortTypeLatency()
    {
        SetSortType(SortType.latency);
    }

    public override void BoltStartDone()
    {
    }

    public override void ZeusConnected(UdpEndPoint endpoint)
    {
        Refresh();
    }

    public override void SessionListUpdated(Map<Guid, UdpSession> sessionList)
    {
        Debug.Log("------Session List Updated " + sessionList.Count);

        // The selection is dropped because every item, including the selected one, is destroyed
        // below.
        selectedSessionItem = null;

        for (int i = sessionsListAttach.childCount - 1; i >= 0; i--)
        {
            Destroy(sessionsListAttach.GetChild(i).gameObject);
        }

        sessionItemsList.Clear();

        foreach (var session in sessionList)
        {
            Debug.Log(session.Value.ToString());

            GameObject sessionListItemObject = Instantiate(sessionListItemPrefab);
            sessionListItemObject.transform.SetParent(sessionsListAttach);
            // SetParent keeps world scale by default, so local scale is reset to 1 to fit the
            // list.
            sessionListItemObject.transform.localScale = Vector3.one;


            SessionListItem sessionListItem = sessionListItemObject.GetComponent<SessionListItem>();
            sessionListItem.SetUdpSession(session.Value);
            sessionItemsList.Add(sessionListItem);
        }

        // Items were added in the map's order, so the current sort is applied once all of them are
        // in place.
        SortSessions();
    }

    public override void SessionConnectFailed(UdpSession session, IProtocolToken token)
    {
        // Clearing the flag allows another attempt and stops the Update timeout from firing for
        // this one.
        isConnectingToSession = false;
    }

    public override void ConnectRefused(UdpEndPoint endpoint, IProtocolToken token)
    {
        isConnectingToSession = false;
    }
}
