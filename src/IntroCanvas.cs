/*
 * Plays the intro. The AudioSource starts half a second after Start. The scene switches to
 * MultiplayerMenu two seconds after the logo animation reports it has finished, or at once when
 * Escape is pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using TeleportBrawlData;

public class IntroCanvas : MonoBehaviour {
	AudioSource logoSound;

	void Start () {
		logoSound = GetComponent<AudioSource>();
		StartCoroutine("Music");
	}

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			End();
		}
	}

    public void FinishedLogoAnimation () {
        //invoke next scene
        StartCoroutine(AuxiliarMethods.WaitAndAction(2.0f,End));
    }

   	private void End(){
   		SceneManager.LoadScene("MultiplayerMenu");
   	}

   	private IEnumerator Music(){
   		yield return new WaitForSeconds(0.5f);
   		logoSound.Play();
   	}
}
