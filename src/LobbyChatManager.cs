/*
 * Lobby chat built on ChatManager. Each frame, Tab toggles team messaging while the input field is
 * selected. Return either focuses the field or sends its text to the team or to everyone and
 * clears it. The base update runs afterwards. Names are colored by team only when the lobby's game
 * mode has teams.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LobbyChatManager : ChatManager {

	public static LobbyChatManager singleton;

	public LobbyChatManager() : base(){}

	private void Start(){
		singleton = this;
	}

	protected override void Update () {
		if (EventSystem.current.currentSelectedGameObject == chatInput.gameObject &&	
				Input.GetKeyDown(KeyCode.Tab)) {
			ChangeMessageMode ();
		}	
		if (Input.GetKeyDown (KeyCode.Return)) {
			if (EventSystem.current.currentSelectedGameObject != chatInput.gameObject) {
				chatInput.Select ();
			} else {
				// Pressing Return on an empty field only deselects it, so nothing is sent.
				if (chatInput.text != string.Empty) {
					if(messageTypeTeam){
						SendTeamMessageOverNetwork(chatInput.text);
					}else{
						SendMessageOverNetwork (chatInput.text);
					}
					chatInput.text = string.Empty;
					// Deselecting and then selecting again keeps focus in the field for the next
					// message.
					EventSystem.current.SetSelectedGameObject (null);
					chatInput.Select ();
				} else {
					EventSystem.current.SetSelectedGameObject (null);
				}
			}
		}
		
		base.Update();
	}

	public override string ColorPlayer(string message, int team){
		if (Lobby.singleton.gameModeHasTeams ()) {
			return ColorMessage (message, teamPlayerColorHEX [team]);
		} else {
			return ColorMessage (message, noTeamPlayerColorHEX);
		}
	}
}
