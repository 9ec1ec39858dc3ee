/*
 * Keeps one persistent instance that spawns UI canvases from assigned prefabs. Loading and
 * connecting canvases are created at most once, kept in fields and survive scene loads; error and
 * input canvases are new on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using Bolt;

public class CanvasCreator : MonoBehaviour
{
    public static CanvasCreator singleton;
    [System.NonSerialized]
    public GameObject loadingCanvas;
    [System.NonSerialized]
    public GameObject connectingCanvas;

    public GameObject loadingCanvasPrefab;
    public GameObject ChooseCharacterCanvasPrefab;
    public GameObject gameHUDCanvasPrefab;
    public GameObject gameCharacterHUDCanvasPrefab;
    public GameObject gameChatManagerPrefab;
    public GameObject connectingCanvasPrefab;
    public GameObject errorMessageCanvasPrefab;
    public GameObject inputMessageCanvasPrefab;


    void Awake()
    {
        // Every Awake overwrites the static reference, so the last instance to wake is the one
        // callers reach.
        singleton = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowErrorMessage(string message)
    {
        GameObject canvas = GameObject.Instantiate(errorMessageCanvasPrefab);
        ErrorMessageCanvas messageCanvas = canvas.GetComponent<ErrorMessageCanvas>();
        messageCanvas.SetMessage(message);
    }

    public void CreateLoadingCanvas()
    {

        // Unity's overloaded null check also treats a destroyed canvas as null, so a new one is
        // built after destruction.
        if (loadingCanvas == null)
        {
            loadingCanvas = GameObject.Instantiate(loadingCanvasPrefab);
            DontDestroyOnLoad(loadingCanvas);
        }
    }

    public void SetLoadingCanvasToWaiting()
    {
        // Needs CreateLoadingCanvas first, otherwise loadingCanvas is null and this throws.
        loadingCanvas.GetComponentInChildren<Text>().text = "Waiting...";
    }

    public void CreateConnectingCanvas()
    {
        if (connectingCanvas == null)
        {
            connectingCanvas = GameObject.Instantiate(connectingCanvasPrefab);
            DontDestroyOnLoad(connectingCanvas);
        }
    }

    public InputMessageCanvas CreateInputMessageCanvas()
    {
		return GameObject.Instantiate(inputMessageCanvasPrefab).GetComponent<InputMessageCanvas>();	
	}

    public void ConnectionFailed()
    {
        if (connectingCanvas != null)
        {
            // Once destroyed, the field compares equal to null, so CreateConnectingCanvas can
            // rebuild it.
            Destroy(connectingCanvas);
        }

        ShowErrorMessage("Connection Failed");
    }
}
