/*
 * Runs a team capture zone on a Bolt entity. On the server, SimulateOwner counts the living
 * players in a tall box above the point, hands the result to Capturing to drain or fill two
 * opposing capture timers, and pays points while the point has an owner. Every timer, owner and
 * head-count change is written into the replicated state. On clients, Update copies that state
 * back and redraws the shared fill ring and head-count text, with colors taken from teamColors
 * indexed by team number.
 */
using UnityEngine;
using UnityEngine.UI;
using Bolt;
using Bolt.Matchmaking;

public class CapturePoint : EntityBehaviour<ICapturePointBase>
{

    public LayerMask playerLayer;

    [System.NonSerialized]
    public GameObject theCapturePoint;
    [System.NonSerialized]
    public BoxCollider2D colliderBox;
    [System.NonSerialized]
    public SpriteRenderer cpRenderer;

    /// <summary>
    /// Not assigned in this class; SimulateOwner and Update read it without a null check, so it
    /// must be set before they run.
    /// </summary>
    [System.NonSerialized]
    public Dominion gameLogic;

    //CAPTURE-LOGIC RELATED
    [System.NonSerialized]
    public int currentOwner;
    [System.NonSerialized]
    public int captureCheck;
    [System.NonSerialized]
    public int playersOnPoint;
    [System.NonSerialized]
    public int theWinner;
    [System.NonSerialized]
    public Image captureOverlay;
    [System.NonSerialized]
    public Text playersOnPointText;
    [System.NonSerialized]
    public Text contestText;
    public float redCaptureTimer;
    public float blueCaptureTimer;
    /// <summary>
    /// Seconds of fill needed to capture; it is also the payout interval and the full scale of the
    /// overlay.
    /// </summary>
    [System.NonSerialized]
    float timeToCapture = 3f;
    [System.NonSerialized]
    public float timeToPointsGain;


    public override void Attached()
    {
        theCapturePoint = this.gameObject;
        // The overlay is found by name, so an object called CaptureOverlay with an Image and a
        // child Text must exist when the entity attaches.
        captureOverlay  = GameObject.Find("CaptureOverlay").GetComponent<Image>();
        playersOnPointText = captureOverlay.gameObject.GetComponentInChildren<Text>();
        captureOverlay.fillAmount = 0;
        playersOnPointText.text = "0";
        cpRenderer = theCapturePoint.GetComponent<SpriteRenderer>();
        colliderBox = theCapturePoint.GetComponent<BoxCollider2D>();
    }

    public override void SimulateOwner()
    {
        if (gameLogic.gameStarted && BoltNetwork.isServer)
        {
            captureCheck = checkPlayersNearby();
            setPlayersOnPointText();

            // Capturing is skipped only when the owning team stands alone on the point; an empty
            // point still runs it so the timers decay.
            if(captureCheck != currentOwner || captureCheck == 0)
            { Capturing(captureCheck); }
            
            if(currentOwner != 0)
            {
                pointOwned();
            }

        }
    }

    private void Update()
    {
        // Clients never change the timers; they redraw from the last replicated values and prefer
        // the red timer whenever it is not negative.
        if (gameLogic.gameStarted && BoltNetwork.isClient)
        {
            UpdateClientCaptureInfo();
            setPlayersOnPointText();

            if(redCaptureTimer >= 0)
                setCaptureOverlay(redCaptureTimer, 2);

            else if(blueCaptureTimer >= 0)
                setCaptureOverlay(blueCaptureTimer, 1);


            if(redCaptureTimer <= 0 && currentOwner == 1)
            {
                resetCaptureOverlay();
            }

            else if(blueCaptureTimer <= 0 && currentOwner == 2)
            {
                resetCaptureOverlay();
            }
        }
    }

    /// <summary>
    /// Advances the two capture timers by one tick for whoever holds the point. A team starts
    /// filling its own timer only after the opposing timer is below zero, and both draining and
    /// filling scale with the head count. For example, 2 blue players against a red timer at 0 push
    /// red just below zero on the first tick, then gain 2 × frameDeltaTime per tick and reach 3
    /// after about 1.5 seconds, which calls pointCaptured.
    /// </summary>
    public void Capturing(int whoCapturing) //0 = undefined, 1 = blue, 2 = red, 3 = between 2 teams
    {
        switch (whoCapturing)
        {
            case 0: //RETURN TO NEUTRAL
                // With nobody present each timer decays at plain frame speed, red first; a timer
                // already below zero is left as it is.
                if(redCaptureTimer >= 0)
                {
                    redCaptureTimer -= BoltNetwork.frameDeltaTime;
                    state.CaptureTimerRed = redCaptureTimer;

                    setCaptureOverlay(redCaptureTimer, 2);

                    if(redCaptureTimer <= 0 && currentOwner == 1)
                    {
                        resetCaptureOverlay();
                    }
                }
                else if(blueCaptureTimer >= 0)
                {
                    blueCaptureTimer -= BoltNetwork.frameDeltaTime;
                    state.CaptureTimerBlue = blueCaptureTimer;

                    setCaptureOverlay(blueCaptureTimer, 1);

                    if(blueCaptureTimer <= 0 && currentOwner != 0)
                    {
                        resetCaptureOverlay();
                    }
                }

                break;

            case 1: //BLUE
                     if(currentOwner != 1)
                     {

                        if(redCaptureTimer >= 0)
                        {
                            redCaptureTimer -= BoltNetwork.frameDeltaTime * playersOnPoint;
                            state.CaptureTimerRed = redCaptureTimer;

                            setCaptureOverlay(redCaptureTimer, 2);

                        }
                        else
                        {

                            blueCaptureTimer += BoltNetwork.frameDeltaTime * playersOnPoint;
                            state.CaptureTimerBlue = blueCaptureTimer;

                            setCaptureOverlay(blueCaptureTimer, 1);

                            if (blueCaptureTimer >= timeToCapture)
                            {
                                pointCaptured(captureCheck);
                            }

                        }
                        
                     }
                    else
                    {
                        resetCaptureOverlay();
                    }

            break;
            
            case 2: //RED
                    if (currentOwner != 2)
                    {
                        if(blueCaptureTimer >= 0)
                        {
                            blueCaptureTimer -= BoltNetwork.frameDeltaTime * playersOnPoint;
                            state.CaptureTimerBlue = blueCaptureTimer;

                            setCaptureOverlay(blueCaptureTimer, 1);
                        }
                        else
                        {
                            redCaptureTimer += BoltNetwork.frameDeltaTime * playersOnPoint;
                            state.CaptureTimerRed = redCaptureTimer;

                         setCaptureOverlay(redCaptureTimer, 2);

                            if (redCaptureTimer >= timeToCapture)
                            {
                                pointCaptured(captureCheck);
                            }
                        }
                    }
                else
                {
                    resetCaptureOverlay();
                }

            break;

            // A contested point leaves both timers unchanged.
            case 3:
                               
                break;

        }



    }

    /// <summary>
    /// Accumulates owned time and pays the owner 15 points every timeToCapture seconds, then
    /// restarts the count.
    /// </summary>
    public void pointOwned()
    {
        if (timeToPointsGain <= timeToCapture)
        {
            timeToPointsGain += BoltNetwork.frameDeltaTime;
            if(timeToPointsGain >= timeToCapture)
            {
                gameLogic.UpdatePoints(15, currentOwner);
                timeToPointsGain = 0;
            }
        }
    }

    /// <summary>
    /// Clears the payout clock and both timers so the next contest starts from zero, then publishes
    /// the new owner through the state and the game logic.
    /// </summary>
    public void pointCaptured(int newOwner)
    {
        timeToPointsGain = 0;
        currentOwner = newOwner;
        state.CurrentOwner = currentOwner;
        gameLogic.sendOwnerChange(currentOwner, 2);
        redCaptureTimer = 0;
        blueCaptureTimer = 0;
    }

    public int checkPlayersNearby()
    {
        // Zero distance makes this an overlap query on a box raised one unit and three units
        // taller than the collider; a 2 by 1 collider gives a 1.95 by 4 box.
        RaycastHit2D[] theCast = Physics2D.BoxCastAll(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y+1f),
        new Vector2(colliderBox.bounds.size.x-0.05f, colliderBox.bounds.size.y + 3),
        0f, Vector2.up, 0f, playerLayer);

        int redPlayers = 0;
        int bluePlayers = 0;

        foreach (RaycastHit2D cast in theCast)
        {
            CharacterBase character = cast.collider.gameObject.GetComponent<CharacterBase>();
            // Dead players are ignored; playerTeam 1 is counted in redPlayers and every other team
            // in bluePlayers.
            if (character.state.Dead == false)
            {
                if (character.playerManager.state.playerTeam == 1)
                { redPlayers++; }
                else
                { bluePlayers++; }
            }
        }

        // Only the single-team results update playersOnPoint; a contested or empty point keeps the
        // previous count.
        if(redPlayers == 0 && bluePlayers != 0)
        {
            playersOnPoint = bluePlayers;
            state.PlayersOnPoint = playersOnPoint;
            return 1;
        }
        else if(bluePlayers == 0 && redPlayers != 0)
        {
            playersOnPoint = redPlayers;
            state.PlayersOnPoint = playersOnPoint;
            return 2;
        }
        else if(redPlayers != 0 && bluePlayers != 0)
        {
            return 3;
        }


        return 0;
    }

    public void setCaptureOverlay(float amt, int whoCapturing)
    {

        if (captureOverlay.color != gameLogic.teamColors[whoCapturing])
            captureOverlay.color = gameLogic.teamColors[whoCapturing];

        // Fill is the timer as a share of timeToCapture, so 1.5 of 3 seconds fills half the ring;
        // Unity clamps the value to 0..1.
        captureOverlay.fillAmount = amt / timeToCapture;

    }

    public void setPlayersOnPointText()
    {
        playersOnPointText.text = playersOnPoint.ToString();
    }

    public void resetCaptureOverlay()
    {
        // Shows a full ring in the owner's color, which is teamColors[0] when nobody owns the
        // point.
        if (captureOverlay.color != gameLogic.teamColors[currentOwner])
            captureOverlay.color = gameLogic.teamColors[currentOwner];

        captureOverlay.fillAmount = 1;
    }

    public void UpdateClientCaptureInfo()
    {
        redCaptureTimer = state.CaptureTimerRed;
        blueCaptureTimer = state.CaptureTimerBlue;
        currentOwner = state.CurrentOwner;
        playersOnPoint = state.PlayersOnPoint;
    }
}
