/*
 * Runs a timed payload match in which timing out gives winner 1. The server counts down a
 * 240-second clock each frame and mirrors it, along with the overtime values, into the payload's
 * replicated state. Clients only read that state to drive their timer text and overtime bar. If
 * the clock ends while the payload is owned by 1 or contested, overtime starts: the bar drains
 * while the payload is free or held by 2, and snaps back to a shrinking ceiling while 1 or a
 * contested side holds it. Checkpoint events move the spawns and open doors, and
 * checkPointReset_Server adds time and clears overtime. SceneLoaded must run first, since the
 * other members use what it finds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PayloadOnlyMap : GameModeBase
{
    [System.NonSerialized]
	public OnlyPayload thePayload;
    [System.NonSerialized]
	public int theWinner;
	/// <summary>
	/// Main clock in seconds; checkPointReset_Server adds to it.
	/// </summary>
	[System.NonSerialized]
	public float timer = 240f;
	
	[System.NonSerialized]
	public GameObject gameOverScreen;
	[System.NonSerialized]
	public Text timerUIText;
	[System.NonSerialized]
	public Slider overtimeUI;

	[System.NonSerialized]
	public bool inOverTime = false;
	/// <summary>
	/// Ceiling of the overtime bar in seconds. It shrinks by 1 for every 180 held frames, down to a
	/// floor of 1.
	/// </summary>
	[System.NonSerialized]
	public float overTimeStockTimer = 10;
	/// <summary>
	/// Seconds left on the overtime bar; reaching 0 gives winner 1.
	/// </summary>
	[System.NonSerialized]
	public float overTimer = 10;
	/// <summary>
	/// Frames counted toward the next reduction of the ceiling.
	/// </summary>
	[System.NonSerialized]
	public int depreciationCount = 0;

    [System.NonSerialized]
	public Airship shipScript;


	[System.NonSerialized]
	public List<Color> teamColors = new List<Color>();


	public PayloadOnlyMap()
	{
		hasTeams = true;
		hasRounds = false;
		hasRespawn = true;
		hasObjectives = true;
		forceDefaultSpawnsAtRespawn = false;
		respawnTime = 8.0f;
	}

    protected override void Awake()
    {
        base.Awake();
    }

    public override void SceneLoaded()
    {
        base.SceneLoaded();

		thePayload = FindObjectOfType<OnlyPayload>();
		thePayload.gameLogic = this;
		timerUIText = GameObject.Find("timerUI").GetComponentInChildren<Text>();
		overtimeUI = GameObject.Find("timerUI").GetComponentInChildren<Slider>();

        gameOverScreen = GameHUD.singleton.gameFinished;

		// The bar starts full at the stock value and stays hidden until overtime.
		overtimeUI.maxValue = overTimeStockTimer;
		overtimeUI.value = overtimeUI.maxValue;
		overtimeUI.gameObject.SetActive(false);

		shipScript = FindObjectOfType<Airship>();

		teamColors.Add(Color.white);
		teamColors.Add(Color.blue);
		teamColors.Add(Color.red);
		teamColors.Add(Color.black);

		ObjectiveLocationIndicator.CreateNewIndicator(thePayload.gameObject, Color.white);
	}

	public void Update()
	{
		if (gameStarted)
        {
			if (BoltNetwork.isServer)
			{
				// The clock keeps ticking while it is not negative, and a value of exactly 0 still
				// takes this branch once more. Once it drops below zero, the next branch chooses
				// between overtime and ending the match.
				if(timer >= 0)
				{
					timer -= Time.deltaTime;

					thePayload.state.timer = timer;
					timerUIText.text = timer.ToString("F");
					// At ten seconds or less the text turns red; the colour is written only when
					// it differs.
					if(timer <= 10)
                    {
						if (timerUIText.color != Color.red)
						{
							timerUIText.color = Color.red;
						}
					} else
                    {
						if(timerUIText.color != Color.white)
						{
							timerUIText.color = Color.white;
						}
					}
				}
				else if(timer <= 0 && !inOverTime)
				{

					//instead of ending the match, go into overtime while owner 1 holds the payload or it is contested
					if(thePayload.currentOwner == 1 || thePayload.currentOwner == 3)
					{
						// The overtime values are copied into the state so that clients show the
						// same bar.
						inOverTime = true;

						thePayload.state.InOvertime = inOverTime;
						thePayload.state.OvertimeStockTimer = overTimeStockTimer;
						thePayload.state.OverTimer = overTimer;					

						overtimeUI.gameObject.SetActive(true);
						timerUIText.text = "OVERTIME";
					} else
					{
						// If the payload is free or held by 2 when time runs out, winner 1 is
						// declared at once.
						theWinner = 1;
						GameWon(1);
					}
				}

				// Runs every frame once overtime has begun, including the frame in which it
				// starts.
				if (inOverTime)
				{
					overtimeCheck();
				}
			}
			else if (BoltNetwork.isClient)
			{
				// Clients never count down themselves; they show the server's replicated value.
				// They stop writing the text once the value is no longer above 0, so the OVERTIME
				// label set below is not overwritten.
				timer = thePayload.state.timer;
				if (timer > 0)
				{
					timerUIText.text = timer.ToString("F");
				}
				if (timer <= 10)
				{
					if (timerUIText.color != Color.red)
					{
						timerUIText.color = Color.red;
					}
				}
				else
				{
					if (timerUIText.color != Color.white)
					{
						timerUIText.color = Color.white;
					}
				}

				// The client enters overtime once, when the replicated flag first turns true.
				if (thePayload.state.InOvertime && !inOverTime)
				{
					inOverTime = thePayload.state.InOvertime;

					overTimeStockTimer = thePayload.state.OvertimeStockTimer;
					overTimer = thePayload.state.OverTimer;

					overtimeUI.gameObject.SetActive(true);
					timerUIText.text = "OVERTIME";
				}

				if (inOverTime)
				{
					if(overtimeUI.maxValue != thePayload.state.OvertimeStockTimer)
					{
						overtimeUI.maxValue = thePayload.state.OvertimeStockTimer;
					}
					if(overtimeUI.value != thePayload.state.OverTimer)
					{
						 overtimeUI.value = thePayload.state.OverTimer;
					}
					// When the server clears the flag at a checkpoint, the client's overtime view
					// closes.
					if(!thePayload.state.InOvertime)
					{
						ResetOvertime_Client();
					}
				}
			}
        }
	}


	public override void OnEvent(ObjectOwnerChangedEvent evnt)
    {
		// Type 1 marks the payload: its colour and replicated owner follow the event.
		if (evnt.Type == 1)
		{
			thePayload.payloadRenderer.color = evnt.Color;
			thePayload.state.CurrentOwner = evnt.CurrentOwner;
		}
    }

	public override void OnEvent(ChangeSpawnLocationEvent evnt)
    {
		//update respawn positions
		thePayload.blueSpawn.transform.position = evnt.BlueSpawnPosition;
		thePayload.redSpawn.transform.position = evnt.RedSpawnPosition;

		//tell nearby spawnpointprovider to update its children positions
		MapInfo.singleton.GetSpawnPoints();
		// OnValidate is called directly so that each spawn area repositions its children after the
		// spawns have moved.
		foreach(TeamSpawnArea spawnArea in MapInfo.singleton.teamSpawnAreas)
        {
			spawnArea.OnValidate();
        }

		// Only checkpoint 1 has an effect; 0, 2, 3 and 4 change nothing.
		switch (evnt.WhichCheckPoint)
        {
			case 0:
				//game starting... does nothing for now
				break;

			case 1:
				//open door 1

				//activate airship if you are server
				if (BoltNetwork.isServer)
				{
					shipScript.areaActive = true;
					shipScript.shipArriving.SetActive(true);

					//pushes blue team players standing near the new blue spawn to the east
					foreach (CharacterBase character in Manager.singleton.AliveCharacters)
					{
						if(character.playerManager.state.playerTeam == 1)
                        {
							// Team-1 players anywhere west of the new blue spawn, or up to 5 units
							// east of it, are placed 12 units east of it. With the spawn at x 20,
							// a player at x 24 moves to x 32, while one at x 26 stays.
							if(character.transform.position.x <= thePayload.blueSpawn.transform.position.x + 5)
                            {
								character.transform.position = thePayload.blueSpawn.transform.position + new Vector3(12, 0, 0);
                            }
                        }
                    }
				}

				// This runs on every peer, so each peer disables its own door colliders.
				foreach (BoxCollider2D doorCollider in thePayload.doorColliders)
				{
					//destroy door number one
					doorCollider.enabled = false;
				}

				break;
			case 2:
				//Open Door 2

				break;
			case 3:
				break;
			case 4:
				break;

		}
    }


	public virtual void sendChangeSpawn(int blue, int red, int whichCheckpoint)
    {
		if (BoltNetwork.isServer)
		{
			ChangeSpawnLocationEvent evnt = ChangeSpawnLocationEvent.Create(Bolt.GlobalTargets.Everyone);
			// blue and red are indices into the payload's spawnTransforms, and the event carries
			// the resulting positions rather than the indices.
			evnt.BlueSpawnPosition = thePayload.spawnTransforms[blue].position;
			evnt.RedSpawnPosition = thePayload.spawnTransforms[red].position;
			evnt.WhichCheckPoint = whichCheckpoint;
			evnt.Send();
		} else
		{
			Debug.Log("spawn change can only happen at server");
		}
	}

    public virtual void sendOwnerChange(int currentOwner, int type)
    {
        if (BoltNetwork.isServer)
        {
            ObjectOwnerChangedEvent evnt = ObjectOwnerChangedEvent.Create(Bolt.GlobalTargets.Everyone);
            evnt.CurrentOwner = currentOwner;
            evnt.Type = type;
            // Same colour lookup as the capture point mode: owners 0 to 3 map to white, blue, red
            // and black.
            evnt.Color = teamColors[currentOwner];
            evnt.Send();
        }
        else
        {
            Debug.Log("change can only happen at server");
        }
    }

	public override void GameWon(int type)
	{
		// The type argument is not used; the stored theWinner decides the result.
		SendGameVictory(theWinner);
	}

	public override void OnEvent(GameVictoryEvent evnt)
    {
		gameOverScreen.SetActive(true);
    }

	public void overtimeCheck()
    {
		// Owners 0 and 2 drain the bar, while 1 and contested 3 keep it from draining.
		switch (thePayload.currentOwner)
        {
			case 0:
				overTimeCountDown(); //no owner... count down
				break;
			case 1:
				depreciateOverTime(); //blue...owns... decrease over time
				break;
			case 2:
				overTimeCountDown();
				break;
			case 3:
				depreciateOverTime(); //contested... owns.. decrease over time
				break;
        }
    }

	public void depreciateOverTime()
    {
		// Any drain is undone at once: holding the payload snaps the bar back to the current
		// ceiling.
		if (overTimer != overTimeStockTimer)
		{
			overTimer = overTimeStockTimer;
			overtimeUI.value = overTimer;
			thePayload.state.OverTimer = overTimer;
		}

		// Counting stops once the ceiling reaches 1, so it never goes lower. Starting from 10, it
		// reaches 1 after 9 × 180 held frames and stays there.
		if (overTimeStockTimer > 1)
        {
			depreciationCount++;
        }

		if(depreciationCount == 180) //currently if 60 fps 3 seconds... otherwise
        {
			overTimeStockTimer--;
            overTimer = overTimeStockTimer;

			overtimeUI.maxValue = overTimeStockTimer;
			thePayload.state.OvertimeStockTimer = overTimeStockTimer;

			depreciationCount = 0;
        }
    }

	public void overTimeCountDown()
    {
		// Drains by frame time, unlike the ceiling reduction, which counts frames.
		overTimer -= Time.deltaTime;
		overtimeUI.value = overTimer;
		thePayload.state.OverTimer = overTimer;
		if(overTimer <= 0)
        {
			theWinner = 1;
			GameWon(1);
        }
    }

	public void checkPointReset_Server(float timeToAdd)
    {
		// Restores the 10-second overtime defaults and hides the bar. The state writes let clients
		// leave overtime through ResetOvertime_Client.
		if (BoltNetwork.isServer)
		{
			timer += timeToAdd;
			thePayload.state.timer = timer;

			inOverTime = false;
			thePayload.state.InOvertime = inOverTime;

			overTimeStockTimer = 10;
			thePayload.state.OvertimeStockTimer = overTimeStockTimer;

			overTimer = 10;
			thePayload.state.OverTimer = overTimer;

			overtimeUI.maxValue = overTimeStockTimer;
			overtimeUI.value = overTimer;
			overtimeUI.gameObject.SetActive(false);
		}
    }

    public void ResetOvertime_Client()
    {
		// Copies the server's reset values from the state rather than setting fixed ones.
		inOverTime = thePayload.state.InOvertime;

		overTimeStockTimer = thePayload.state.OvertimeStockTimer;
		overTimer = thePayload.state.OverTimer;

		overtimeUI.gameObject.SetActive(false);
	}
}
