/*
 * A message dialog that survives scene loads until its OK button destroys it. SetMessage fills its
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorMessageCanvas : MonoBehaviour {

	public Text messageDisplay;

    public void SetMessage(string message){
        messageDisplay.text = message;
    }

	void Awake(){
		DontDestroyOnLoad(gameObject);
	}
	
	public void OKButton () {
		Destroy(gameObject);
	}
}
