/*
 * Team mode with respawn in which one payload and one capture point share a match. Scene setup
 * links both objects back to this mode and prepares the score text and objective indicators. The
 * server broadcasts owner changes and point gains as Bolt events, and each receiving peer applies
 * them to renderer colours and team totals. A team reaching 300 points records the capture point's
 * winner and ends the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dominion : GameModeBase
{
	[System.NonSerialized] public Payload thePayload;
	[System.NonSerialized] public CapturePoint CapturePoint;
	[System.NonSerialized] public GameObject gameOverScreen;

	[System.NonSerialized] public Text bluePointsText;
	[System.NonSerialized] public Text redPointsText;
	[System.NonSerialized] public int blueTotalPoints;
	[System.NonSerialized] public int redTotalPoints;
	/// <summary>
	/// Filled in SceneLoaded with index 0 white, 1 blue, 2 red and 3 black, so currentOwner in
	/// sendOwnerChange has to lie in 0 to 3.
	/// </summary>
	[System.NonSerialized] public List<Color> teamColors = new List<Color>();

	public Dominion() {
		hasTeams = true;
		hasRounds = false;
		hasRespawn = true;
		hasObjectives = true;
		forceDefaultSpawnsAtRespawn = false;
		respawnTime = 5f;
	}

	public override void SceneLoaded()
	{
		base.SceneLoaded();
		// FindObjectOfType returns a single instance, so only one Payload and one CapturePoint get
		// gameLogic set.
		thePayload = FindObjectOfType<Payload>();
		thePayload.gameLogic = this;
		CapturePoint = FindObjectOfType<CapturePoint>();
		CapturePoint.gameLogic = this;

		bluePointsText = GameObject.Find("BlueScore").GetComponentInChildren<Text>();
		bluePointsText.text = "0";

		redPointsText = GameObject.Find("RedScore").GetComponentInChildren<Text>();
		redPointsText.text = "0";

		gameOverScreen = GameObject.Find("GameFinished");
		gameOverScreen.SetActive(false);

		teamColors.Add(Color.white);
		teamColors.Add(Color.blue);
		teamColors.Add(Color.red);
		teamColors.Add(Color.black);

		// Every object tagged ObjectiveEntity gets a white location indicator.
		GameObject[] allObjectives = GameObject.FindGameObjectsWithTag("ObjectiveEntity");
		foreach (GameObject item in allObjectives) {
			ObjectiveLocationIndicator.CreateNewIndicator(item, Color.white);
		}
	}

	public override void OnEvent(ObjectOwnerChangedEvent evnt) {
		// Type 1 recolours the payload and type 2 the capture point; other values are ignored.
		if (evnt.Type == 1) {
			thePayload.payloadRenderer.color = evnt.Color;
		} else if (evnt.Type == 2) {
			CapturePoint.cpRenderer.color = evnt.Color;
		}
	}
	
	public virtual void sendOwnerChange(int currentOwner, int type) {
		if (BoltNetwork.isServer) {
			ObjectOwnerChangedEvent ev = ObjectOwnerChangedEvent.Create(Bolt.GlobalTargets.Everyone);
			ev.CurrentOwner = currentOwner;
			ev.Type = type;
			ev.Color = teamColors[currentOwner];
			ev.Send();
		} else {
			Debug.Log("change can only happen at server");
		}
	}

	// Type 1 is the payload's end, type 2 the points'; the server sends the recorded winner once.
	public override void GameWon(int type)
	{
		SendGameVictory(type == 1 ? thePayload.theWinner : CapturePoint.theWinner);
	}

	public override void OnEvent(GameVictoryEvent evnt)
	{
		gameOverScreen.SetActive (true);
	}

	public override void OnEvent(UpdatePointsEvent evnt) {
		// Team 1 adds to blue and team 2 to red. Example: blue at 290 gains 15 to reach 305 while
		// red has 120, so winner 0 is recorded and GameWon(2) runs. If both are at 300 or more,
		// only a log line is written and play continues.
		if (evnt.whichTeam == 1)
		{
			blueTotalPoints = blueTotalPoints + evnt.pointAmt;
			bluePointsText.text = blueTotalPoints.ToString();
		}
		else if (evnt.whichTeam == 2)
		{
			redTotalPoints = redTotalPoints + evnt.pointAmt;
			redPointsText.text = redTotalPoints.ToString();
		}
		
		if (blueTotalPoints >= 300 && redTotalPoints <= 300)
		{
			CapturePoint.theWinner = 0;
			GameWon(2);
		}
		else if (blueTotalPoints <= 300 && redTotalPoints >= 300)
		{
			CapturePoint.theWinner = 1;
			GameWon(2);
		} else if (blueTotalPoints >= 300 && redTotalPoints >= 300) {
			Debug.Log("a draw....");
		}
	}

	public void UpdatePoints(int amt, int team) {
		// On a client this does nothing; the totals change only when the broadcast event arrives
		// on each peer, including the server.
		if (BoltNetwork.isServer) {
			UpdatePointsEvent ev = UpdatePointsEvent.Create(Bolt.GlobalTargets.Everyone);
			ev.whichTeam = team;
			ev.pointAmt = amt;
			ev.Send();
		}
	}
}
