/*
 * Shows the free-for-all HUD: round timer, leader banner with the top two scores, and end screen
 * text. Names and scores are read from player managers looked up by player ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class FFAHUDCanvas : MonoBehaviour
{		
	[SerializeField] private Text roundTimer;
	[SerializeField] private GameObject leader;
	[SerializeField] private Text leaderText;

	[SerializeField] private GameObject gameEndScreen;
	[SerializeField] private Text gameEndText;
	[SerializeField] private Text[] scoreLeaders;

	private bool timeOver;

	public void HideRoundTimer(bool v) {
		roundTimer.enabled = !v;
	}

	/// <summary>
	/// Resets the banner to no leader with both shown scores at 0.
	/// </summary>
	public void setLeaderText(){
		leader.SetActive(true);
		leaderText.text =  "LEADING: NONE";

		scoreLeaders[0].text = "0";
		scoreLeaders[1].text = "0";
	}
	
	public void GameEndFFA(string finalTxt){
		gameEndScreen.SetActive(true);
		gameEndText.text = finalTxt;
	}

	public void SetRoundTimer (int secondsLeft) {
		// 65 seconds gives 1 minute and s = 5, shown as 1:05.
		int s = secondsLeft % 60;
		roundTimer.text = (secondsLeft / 60) + ":" + ((s<10)?("0" + s):s.ToString());
	}

	public void SetLeadingPlayer(int player){
		// scoreLeaders[0] holds the leader's score and scoreLeaders[1] the second player's score.
		leaderText.text =  "LEADING: " + Manager.singleton.FindPlayerManagerByPlayerID(player).playerName.ToString();
		scoreLeaders[0].text = Manager.singleton.FindPlayerManagerByPlayerID(player).state.score.ToString();
	}

	public void SetSecondPlayer(int player){
		scoreLeaders[1].text = Manager.singleton.FindPlayerManagerByPlayerID(player).state.score.ToString();
	}

	public void SurveyButton() { 
		Application.OpenURL("https://www.surveymonkey.com/r/SURVEY_ID"); 
	}
}
