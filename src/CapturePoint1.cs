/*
 * Controls a capture point whose scoring goes through an OnlyCapturePoint. The server's
 * SimulateOwner tallies living players in an enlarged box over the point, passes that tally to
 * Capturing to move the red and blue timers, and pays the owner at intervals; all of these results
 * are written into the replicated state. Clients read that state every frame in Update and redraw
 * the fill ring and the player count from it.
 */
using UnityEngine;
using UnityEngine.UI;
using Bolt;
using Bolt.Matchmaking;

public class CapturePoint1 : EntityBehaviour<ICapturePointBase>
{

    public LayerMask playerLayer;

    [System.NonSerialized]
    public GameObject theCapturePoint;
    [System.NonSerialized]
    public BoxCollider2D colliderBox;
    [System.NonSerialized]
    public SpriteRenderer cpRenderer;

    /// <summary>
    /// This class never sets it, yet both the server tick and the client Update use it unchecked,
    /// so it has to be in place before either runs.
    /// </summary>
    [System.NonSerialized]
    public OnlyCapturePoint gameLogic;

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
    /// Three seconds both to capture and between payouts; fill ratios are measured against it.
    /// </summary>
    [System.NonSerialized]
    float timeToCapture = 3f;
    [System.NonSerialized]
    public float timeToPointsGain;


    public override void Attached()
    {
        theCapturePoint = this.gameObject;
        // Requires a scene object named CaptureOverlay holding an Image, with a Text among its
        // children.
        captureOverlay = GameObject.Find("CaptureOverlay").GetComponent<Image>();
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

            // The owning team alone on the point is the only case that skips Capturing; an empty
            // point runs it so progress fades.
            if (captureCheck != currentOwner || captureCheck == 0)
            { Capturing(captureCheck); }

            if (currentOwner != 0)
            {
                pointOwned();
            }

        }
    }

    private void Update()
    {
        // Clients only mirror server values; the red timer wins the overlay whenever it is zero or
        // above.
        if (gameLogic.gameStarted && BoltNetwork.isClient)
        {
            UpdateClientCaptureInfo();
            setPlayersOnPointText();

            if (redCaptureTimer >= 0)
                setCaptureOverlay(redCaptureTimer, 2);

            else if (blueCaptureTimer >= 0)
                setCaptureOverlay(blueCaptureTimer, 1);


            if (redCaptureTimer <= 0 && currentOwner == 1)
            {
                resetCaptureOverlay();
            }

            else if (blueCaptureTimer <= 0 && currentOwner == 2)
            {
                resetCaptureOverlay();
            }
        }
    }

    /// <summary>
    /// Steps the timers once per server tick. The side on the point first drains the rival timer
    /// below zero and only then fills its own, each at frameDeltaTime times the head count. With 3
    /// red players and a blue timer at 0, blue goes negative on the first tick and red then rises 3
    /// × frameDeltaTime per tick, crossing 3 in about one second and capturing.
    /// </summary>
    public void Capturing(int whoCapturing) //0 = undefined, 1 = blue, 2 = red, 3 = between 2 teams
    {
        switch (whoCapturing)
        {
            case 0: //RETURN TO NEUTRAL
                // An empty point bleeds off progress at unscaled frame speed, red before blue;
                // negative timers are left alone.
                if (redCaptureTimer >= 0)
                {
                    redCaptureTimer -= BoltNetwork.frameDeltaTime;
                    state.CaptureTimerRed = redCaptureTimer;

                    setCaptureOverlay(redCaptureTimer, 2);

                    if (redCaptureTimer <= 0 && currentOwner == 1)
                    {
                        resetCaptureOverlay();
                    }
                }
                else if (blueCaptureTimer >= 0)
                {
                    blueCaptureTimer -= BoltNetwork.frameDeltaTime;
                    state.CaptureTimerBlue = blueCaptureTimer;

                    setCaptureOverlay(blueCaptureTimer, 1);

                    if (blueCaptureTimer <= 0 && currentOwner != 0)
                    {
                        resetCaptureOverlay();
                    }
                }

                break;

            case 1: //BLUE
                if (currentOwner != 1)
                {

                    if (redCaptureTimer >= 0)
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
                    if (blueCaptureTimer >= 0)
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

            // Contested ticks freeze both timers.
            case 3:

                break;

        }



    }

    /// <summary>
    /// Every timeToCapture seconds of ownership awards 15 points to the owner, and the counter
    /// restarts.
    /// </summary>
    public void pointOwned()
    {
        if (timeToPointsGain <= timeToCapture)
        {
            timeToPointsGain += BoltNetwork.frameDeltaTime;
            if (timeToPointsGain >= timeToCapture)
            {
                gameLogic.UpdatePoints(15, currentOwner);
                timeToPointsGain = 0;
            }
        }
    }

    /// <summary>
    /// Zeroes the payout clock and both timers, then records the owner in state and reports it to
    /// the game logic.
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
        // A cast distance of 0 turns this into an overlap check; the box is shifted one unit up,
        // 0.05 narrower and 3 units taller than the collider.
        RaycastHit2D[] theCast = Physics2D.BoxCastAll(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y + 1f),
        new Vector2(colliderBox.bounds.size.x - 0.05f, colliderBox.bounds.size.y + 3),
        0f, Vector2.up, 0f, playerLayer);

        int redPlayers = 0;
        int bluePlayers = 0;

        foreach (RaycastHit2D cast in theCast)
        {
            CharacterBase character = cast.collider.gameObject.GetComponent<CharacterBase>();
            // Dead players do not count; team 1 goes into redPlayers, any other team into
            // bluePlayers.
            if (character.state.Dead == false)
            {
                if (character.playerManager.state.playerTeam == 1)
                { redPlayers++; }
                else
                { bluePlayers++; }
            }
        }

        // playersOnPoint changes only when one team is alone; results 3 and 0 leave the old count
        // in place.
        if (redPlayers == 0 && bluePlayers != 0)
        {
            playersOnPoint = bluePlayers;
            state.PlayersOnPoint = playersOnPoint;
            return 1;
        }
        else if (bluePlayers == 0 && redPlayers != 0)
        {
            playersOnPoint = redPlayers;
            state.PlayersOnPoint = playersOnPoint;
            return 2;
        }
        else if (redPlayers != 0 && bluePlayers != 0)
        {
            return 3;
        }


        return 0;
    }

    public void setCaptureOverlay(float amt, int whoCapturing)
    {

        if (captureOverlay.color != gameLogic.teamColors[whoCapturing])
            captureOverlay.color = gameLogic.teamColors[whoCapturing];

        // A timer of 2 against 3 seconds fills two thirds of the ring; Unity keeps the fill within
        // 0..1.
        captureOverlay.fillAmount = amt / timeToCapture;

    }

    public void setPlayersOnPointText()
    {
        playersOnPointText.text = playersOnPoint.ToString();
    }

    public void resetCaptureOverlay()
    {
        // A full ring in the current owner's color, using index 0 when the point is neutral.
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
