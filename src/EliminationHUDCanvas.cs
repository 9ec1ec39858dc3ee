/*
 * Shows the elimination HUD: the round timer with its colour, the sudden death banner and sound,
 * per-team round scores, and the end screen for a team result or a free-for-all result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EliminationHUDCanvas : MonoBehaviour
{		
	[SerializeField] private Text roundTimer;
	[SerializeField] private GameObject suddenDeath;
	[SerializeField] private Text[] teamScoreField;

	[SerializeField] private GameObject gameEndScreen;
	[SerializeField] private Text gameEndText;

	private bool timeOver;

	public void HideRoundTimer(bool v) {
		roundTimer.enabled = !v;
	}

	public void SuddenDeathTimer(bool v) {
		if (v) {
			roundTimer.color = Color.red;
			suddenDeath.SetActive(true);
			// Needs an AudioSource on this object; the sound plays each time sudden death is
			// switched on.
			GetComponent<AudioSource>().Play();
		} else {
			roundTimer.color = Color.white;
			suddenDeath.SetActive(false);
		}
	}

	public void GameEnd(int teamWinner)
	{
		gameEndScreen.SetActive(true);
		// The team index is shown one-based, so team 0 appears as team 1.
		gameEndText.text = string.Format(Localization.game.teamWon, teamWinner+1);
	}

	public void GameEndFFA(List<int> winner)
	{
		gameEndScreen.SetActive(true);
		// Only the local player decides what is shown.
		foreach (var player in Manager.singleton.PlayerManagerList) {
            // If the local player is not in PlayerManagerList, the end text is left unchanged.
            if (player != PlayerManager.my) { continue; }
            if (winner.Contains(player.playerID)) {
                gameEndText.text = "You Won!";
            }
            else
            {
				gameEndText.text = "You Lost!";
            }
		}
	}

	public void SetRoundTimer (int secondsLeft) {
		// 125 seconds gives 2 minutes and s = 5, shown as 2:05.
		int s = secondsLeft % 60;
		roundTimer.text = (secondsLeft / 60) + ":" + ((s<10)?("0" + s):s.ToString());
	}

	public void SetTeamScore(int team, int score) {
		teamScoreField[team].text = score.ToString();
	}

	public void SurveyButton() { 
		Application.OpenURL("https://www.surveymonkey.com/r/SURVEY_ID"); 
	}
}
