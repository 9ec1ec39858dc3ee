/*
 * Runs a team match scored at a single capture point. SceneLoaded finds the capture point, the
 * score texts and the game-over screen, so it must run before any event arrives. The server
 * broadcasts score gains through UpdatePoints and ownership changes through sendOwnerChange. Every
 * peer adds each UpdatePointsEvent to its own running totals and checks them against 400, and an
 * ObjectOwnerChangedEvent of type 2 recolours the capture point. Crossing the threshold stores the
 * winner on the capture point and sends victory, and the victory event shows the game-over screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;



public class OnlyCapturePoint : GameModeBase
{
    [System.NonSerialized]
	public CapturePoint1 CapturePoint;

    //UI Area
    [System.NonSerialized]
    public GameObject gameOverScreen;

    [System.NonSerialized]
    public Text bluePointsText;
    [System.NonSerialized]
    public Text redPointsText;
    [System.NonSerialized]
    public int blueTotalPoints;
    [System.NonSerialized]
    public int redTotalPoints;
    [System.NonSerialized]
    public List<Color> teamColors = new List<Color>();

    public OnlyCapturePoint()
	{
		hasTeams = true;
		hasRounds = false;
		hasRespawn = true;
		hasObjectives = true;
		forceDefaultSpawnsAtRespawn = false;
		respawnTime = 5.0f;
	}


    public override void SceneLoaded()
    {
        base.SceneLoaded();
        CapturePoint = FindObjectOfType<CapturePoint1>();
        CapturePoint.gameLogic = this;

        // Each score text is found by its object name and starts at zero.
        bluePointsText = GameObject.Find("BlueScore").GetComponentInChildren<Text>();
        bluePointsText.text = "0";
        
        redPointsText = GameObject.Find("RedScore").GetComponentInChildren<Text>();
        redPointsText.text = "0";
    
        gameOverScreen = GameObject.Find("GameFinished");
        gameOverScreen.SetActive(false);

        // Indexed by owner number in sendOwnerChange: 0 is white, 1 blue, 2 red and 3 black, and
        // an owner outside 0–3 makes the list lookup throw.
        teamColors.Add(Color.white);
        teamColors.Add(Color.blue);
        teamColors.Add(Color.red);
        teamColors.Add(Color.black);

        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectiveEntity");

        foreach(var objective in objs)
        {
            ObjectiveLocationIndicator.CreateNewIndicator(objective, Color.white);
        }

    }

    public override void OnEvent(ObjectOwnerChangedEvent evnt)
    {
        // Type 2 marks the capture point as the changed object; this mode ignores other types.
        if (evnt.Type == 2)
        {
            CapturePoint.cpRenderer.color = evnt.Color;
        }
    }

    public virtual void sendOwnerChange(int currentOwner, int type)
    {
        if (BoltNetwork.isServer)
        {
            ObjectOwnerChangedEvent evnt = ObjectOwnerChangedEvent.Create(Bolt.GlobalTargets.Everyone);
            evnt.CurrentOwner = currentOwner;
            evnt.Type = type;
            evnt.Color = teamColors[currentOwner];
            evnt.Send();
        } else
        {
            Debug.Log("change can only happen at server");
        }
    }

    public override void GameWon(int type)
    {
        SendGameVictory(CapturePoint.theWinner);
    }

    public override void OnEvent(GameVictoryEvent evnt)
    {
        gameOverScreen.SetActive(true);
    }

    public override void OnEvent(UpdatePointsEvent evnt)
    {
        // Team 1 adds to blue and team 2 adds to red; any other team number changes no total but
        // still runs the threshold check below.
        if (evnt.whichTeam == 1)
        {
            blueTotalPoints += evnt.pointAmt;
            bluePointsText.text = blueTotalPoints.ToString();
        }
        else if(evnt.whichTeam == 2)
        {
            redTotalPoints += evnt.pointAmt;
            redPointsText.text = redTotalPoints.ToString();
        }

        // Winner 0 is blue and 1 is red, and the first matching branch decides ties at the line:
        // blue 400 with red 400 makes blue win, and blue 400 with red 450 makes red win. Only when
        // both are above 400, say 410 and 420, does it reach the draw log without setting a
        // winner.
        if (blueTotalPoints >= 400 && redTotalPoints <= 400)
        {
            CapturePoint.theWinner = 0;
            GameWon(2);
        } else if (blueTotalPoints <= 400 && redTotalPoints >= 400)
        {
            CapturePoint.theWinner = 1;
            GameWon(2);
        } else if (blueTotalPoints >= 400 && redTotalPoints >= 400)
        {
            Debug.Log("a draw....");
        }
    }

    public void UpdatePoints(int amt, int team)
    {
        // On a non-server peer nothing is sent. Because the event goes to Everyone, the server
        // also updates its own totals through OnEvent.
        if (BoltNetwork.isServer)
        {
            UpdatePointsEvent evnt = UpdatePointsEvent.Create(Bolt.GlobalTargets.Everyone);
            evnt.whichTeam = team;
            evnt.pointAmt = amt;
            evnt.Send();
        }
    }
}
