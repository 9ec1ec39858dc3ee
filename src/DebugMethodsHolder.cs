using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
   
    float deltaTime = 0.0f;

    public FPSDisplay()
    {       
    }

    void Update()
    {
        // Exponential moving average with weight 0.1, so one slow frame moves the shown value only
        // a tenth of the way.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // Label height and font size scale with screen height: at 1080 px the font is 43 px.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 4 / 100;
        style.normal.textColor = Color.magenta;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}

/// <summary>
/// Game debugger, persists through all loading, caso eu precise de alguma lógica, colocar aqui.
/// </summary>
public class GameDebugger : MonoBehaviour
{
    public static GameDebugger singleton;

    private FPSDisplay fpsDisplay;
    
    // Use this for initialization
    void Awake()
    {
        // Only the first instance survives scene loads; later copies destroy themselves.
        if (GameDebugger.singleton != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        fpsDisplay = gameObject.AddComponent<FPSDisplay>();
        fpsDisplay.enabled = false;
        GameDebugger.singleton = this;
    }

    // Update is called once per frame
    void Update()
    {
        // The Comma toggle for the frame-rate overlay works only in development builds.
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.Comma))
            {
                fpsDisplay.enabled = !fpsDisplay.enabled;
            }
        }
    }

    // OnQuit persits aswell.
    void OnApplicationQuit()
    {
        // Profile is saved on quit from here because this object persists across all scenes.
        PlayerData.SavePlayerData(); //Salva os dados do jogador ao sair do jogo
    }
}

public class GameSceneDebugView : MonoBehaviour
{
    public GameSceneDebugView()
    {

    }
    
}
