/*
 * Maps the game's actions to rebindable keys and reads them each frame through Unity's Input
 * class. Initialize must run before any reading call, since every one goes through the static
 * controls object, which stays null until then. Bindings are saved to and loaded from PlayerPrefs
 * as JSON, and the serializable Button and Controls classes make that round trip possible.
 */
using UnityEngine;

public static class GameInputManager {
    [System.Serializable]
    public class Button
    {
        public KeyCode key;
        
        public Button(KeyCode k)
        {
            key = k;
        }

        public string keyName
        {
            get
            {
                return KeyCodeToKeyName(key);
            }
        }

        public bool GetButtonDown()
        {
            return GameInputManager.GetButtonDown(this);
        }

        public bool GetButton()
        {
            return GameInputManager.GetButton(this);
        }
    }

    [System.Serializable]
    public class Controls
    {
        public Button left = new Button(KeyCode.A);
        public Button right = new Button(KeyCode.D);
        public Button up = new Button(KeyCode.W);
        public Button down = new Button(KeyCode.S);

        /// <summary>
        /// Six skill slots in order: left mouse, right mouse, left shift, Q, E and R.
        /// </summary>
        public Button[] skills = new Button[] { new Button(KeyCode.Mouse0), new Button(KeyCode.Mouse1), new Button(KeyCode.LeftShift), new Button(KeyCode.Q), new Button(KeyCode.E), new Button(KeyCode.R) };

        public Button jump = new Button(KeyCode.Space);
        public Button voipGlobalChannel = new Button(KeyCode.G);
        public Button voipTeamChannel = new Button(KeyCode.T);
    }

    public static Controls controls;

    /// <summary>
    /// Bound to KeyCode.None, so it never reports a press and its keyName is an empty string.
    /// </summary>
    public static readonly Button nullButton = new Button(KeyCode.None);

    static string kControls = "Controls";

    public static void Initialize()
    {
        string jsonControls = PlayerPrefs.GetString(kControls, string.Empty);
        // An empty string means nothing was saved yet, so the default bindings are used.
        if (jsonControls == string.Empty)
        {
            controls = new Controls();
        }
        else
        {
            // Fields missing from the saved JSON keep the defaults set in the Controls field
            // initializers.
            controls = JsonUtility.FromJson<Controls>(jsonControls);
        }
    }

    public static void SaveControls()
    {
        string controlsToJson = JsonUtility.ToJson(controls);
        PlayerPrefs.SetString(kControls, controlsToJson);
        PlayerPrefs.Save();
    }

    public static float GetHorizontalAxis()
    {
        // With both keys held the steps cancel out: 0 - 1 + 1 gives 0.
        float axis = 0;
        if (Input.GetKey(controls.left.key))
        {
            axis--;
        }
        if (Input.GetKey(controls.right.key))
        {
            axis++;
        }

        return axis;
    }

    public static float GetVerticalAxis()
    {
        float axis = 0;
        if (Input.GetKey(controls.down.key))
        {
            axis--;
        }
        if (Input.GetKey(controls.up.key))
        {
            axis++;
        }

        return axis;
    }

    /// <summary>
    /// True only on the frame the key goes down; GetButton stays true while it is held.
    /// </summary>
    public static bool GetButtonDown(Button button)
    {
        return Input.GetKeyDown(button.key);
    }

    public static bool GetButton(Button button)
    {
        return Input.GetKey(button.key);
    }

    public static string KeyCodeToKeyName(KeyCode key)
    {
        // Mouse and shift keys get short labels, and every other key uses its enum name, such as
        // "Q".
        switch (key)
        {
            case KeyCode.Mouse0:
                return "LMB";
            case KeyCode.Mouse1:
                return "RMB";
            case KeyCode.LeftShift:
                return "LShift";
            case KeyCode.RightShift:
                return "RShift";
            case KeyCode.None:
                return string.Empty;
            default:
                return key.ToString();
        }
    }
}
