/*
 * Starts a game host from the hosting screen. Awake fills the fields with the default port and the
 * stored session name, and clears any stored password. HostGame copies the fields into PlayerData
 * and port, then starts the Bolt server on every IPv4 address. When Bolt reports the start is
 * done, the server loads the lobby scene and shows a connecting canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Bolt;
using UdpKit;

public class HostServerMenu : GlobalEventListener
{
    public InputField portInputField;
    public InputField sessionNameField;
    public InputField passwordField;
    [Header("Text Fields")]
    public Text hostGameText;
    public Text cancelText;
    public Text passwordText;

    public ushort port;

    void Awake()
    {
        SetLocalization();
        portInputField.text = MultiplayerMenu.defaultPort.ToString();
        sessionNameField.text = PlayerData.sessionName;
        PlayerData.sessionPassword = string.Empty;
    }

    void SetLocalization()
    {
        hostGameText.text = Localization.menus.hostGame;
        cancelText.text = Localization.menus.cancel;
        passwordText.text = Localization.menus.password;
    }

    public void HostGame()
    {
        SetFields();
        BoltLauncher.StartServer(new UdpEndPoint(UdpIPv4Address.Any, port));
    }

    public void Cancel()
    {
        SceneManager.LoadScene("MultiplayerMenu");
    }

    void SetFields()
    {
        // Text that is not a whole number from 0 to 65535, such as "70000" or "abc", falls back to
        // the default port.
        if (!ushort.TryParse(portInputField.text, out port))
        {
            port = MultiplayerMenu.defaultPort;
        }

        PlayerData.sessionPassword = passwordField.text;

        // An empty name field keeps the previously stored session name instead of clearing it.
        if (sessionNameField.text.Length > 0)
        {
            PlayerData.sessionName = sessionNameField.text;
        }
    }

    public override void BoltStartDone()
    {
        if (BoltNetwork.isServer)
        {
            BoltNetwork.LoadScene("Lobby");
            CanvasCreator.singleton.CreateConnectingCanvas();
        }
    }
}
