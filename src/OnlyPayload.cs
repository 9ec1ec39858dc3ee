/*
 * Drives a push-the-cart objective along an ordered list of checkpoint transforms. On the server,
 * SimulateOwner works out which side is near the cart, MovePayload pushes it toward the next
 * checkpoint or lets it roll back toward the last one reached, and checkObjectiveReached moves the
 * target on or declares the win. Each move is written to state.Position. Clients only copy the
 * replicated position and owner and update the progress slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bolt;
using Bolt.Matchmaking;

[RequireComponent(typeof(CollidableObjectsMovement))]
public class OnlyPayload : EntityBehaviour<IPayloadBase>
{

    public GameObject blueSpawn;
    public GameObject redSpawn;

    public Transform[] spawnTransforms;

    /// <summary>
    /// Needs at least two entries: index 0 is the start, the last is the finish, and currentNum
    /// indexes the next target.
    /// </summary>
    public Transform[] checkPoints;

    public BoxCollider2D[] doorColliders;

    public LayerMask playerLayer;
    int nearbyCharactersCheckLayerMask;

	[System.NonSerialized]
	public Transform currentProgressPoint;
    [System.NonSerialized]
    public Transform StartPoint;
    [System.NonSerialized]
    public bool firstTime = false;

    [System.NonSerialized]
    public GameObject thePayload;
    [System.NonSerialized]
    public SpriteRenderer payloadRenderer;
    [System.NonSerialized]
    public BoxCollider2D colliderBox;

    [System.NonSerialized]
    public PayloadOnlyMap gameLogic;
    [System.NonSerialized]
    public CollidableObjectsMovement movementController;

    //CAPTURE-LOGIC RELATED
    [System.NonSerialized]
    public int currentOwner;
    [System.NonSerialized]
    public int playersPushing;
    [System.NonSerialized]
    public int currentNum = 1;
    public Slider payloadIndicator;
    /// <summary>
    /// Seconds without blue pushing before the cart rolls back; blue or contested presence refills
    /// it to 4.
    /// </summary>
    [System.NonSerialized]
    public float redPushbackTimer = 4;


    private void Awake()
    {
        movementController = this.gameObject.GetComponent<CollidableObjectsMovement>();
    }

    public override void Attached()
    {
        thePayload = this.gameObject;
        payloadRenderer = thePayload.GetComponent<SpriteRenderer>();
        colliderBox = thePayload.GetComponent<BoxCollider2D>();

        StartPoint = checkPoints[0];
        currentProgressPoint = checkPoints[currentNum];

        payloadIndicator.minValue = StartPoint.position.x;
        // The slider maps the cart's x position between the first and last checkpoint.
        payloadIndicator.maxValue = checkPoints[checkPoints.Length-1].position.x;
        payloadIndicator.value = (StartPoint.position.x);

        if (BoltNetwork.isServer)
        {
            state.Position = transform.position;
        }

        // A linecast against the wall and floor layers counts a player only if the first thing hit
        // is the cart, so walls block pushing.
        nearbyCharactersCheckLayerMask = (MapInfo.uncrossableWallLayerMask | MapInfo.floorLayerMask);
    }

    public override void SimulateOwner()
    {
        if(gameLogic.gameStarted && BoltNetwork.isServer)
        {
            int whoOwns = checkPlayersNearby();

            // The game logic is told only when the owning side changes, not on every tick.
            if (currentOwner != whoOwns)
            {
                currentOwner = whoOwns;
                OnOwnerChanged();
            }

            MovePayload();
            checkObjectiveReached();

        }
    }

    private void Update()
    {
        if (gameLogic != null && gameLogic.gameStarted && BoltNetwork.isClient)
        {
            transform.position = state.Position;
			payloadIndicator.value = this.transform.position.x;

            currentOwner = state.CurrentOwner;
        }
    }

    public int checkPlayersNearby()
    {
        // A circle of radius 3.5 swept 0.5 units upward collects candidate players around the
        // cart.
        RaycastHit2D[] theCast = Physics2D.CircleCastAll(colliderBox.bounds.center, 3.5f, Vector2.up, 0.5f, playerLayer);
        int redPlayers = 0;
        int bluePlayers = 0;

                foreach (RaycastHit2D cast in theCast)
                {
                    CharacterBase character = cast.collider.gameObject.GetComponent<CharacterBase>();
                    if (character.state.Dead == false)
                    {
                        if (Physics2D.Linecast(character.characterCenter, colliderBox.bounds.center, nearbyCharactersCheckLayerMask).collider == colliderBox)
                        {
                            if (character.playerManager.state.playerTeam == 1)
                            { redPlayers++; }
                            else
                            { bluePlayers++; }
                        }
                    }
                }

        if (redPlayers == 0 && bluePlayers != 0)
        {
            // Pushing is capped at three players, so a fourth blue player adds no speed.
            if (bluePlayers <= 3){
                playersPushing = bluePlayers;
            }
            else{
                playersPushing = 3;
            }
            return 1;
        }
        else if (bluePlayers == 0 && redPlayers != 0)
        {
            // A lone red side leaves playersPushing unchanged; its effect comes through the
            // rollback timer in MovePayload.
            return 2;
        }
        else if (redPlayers != 0 && bluePlayers != 0)
        {
            return 3;
        }


        return 0;
    }

    public void OnOwnerChanged()
    {
        gameLogic.sendOwnerChange(currentOwner, 1);
    }

    public void MovePayload()
    {
        // Cases come from checkPlayersNearby: 1 pushes forward, 3 freezes the cart, and 0 and 2
        // count the timer down and then slide the cart back.
        switch (currentOwner)
        {
            case 0: //NEUTRAL

                if(redPushbackTimer >= 0)
                {
                    redPushbackTimer -= Time.deltaTime;
                }
                else if(redPushbackTimer <= 0)
                {
                    // The rollback target is checkPoints[currentNum - 1], the last checkpoint
                    // reached, so the cart stops there instead of returning to the start.
                    movementController.DeltaMovement(AuxiliarMethods.DeltaDistanceVectorMoveTowards(this.transform.position, checkPoints[currentNum - 1].position, 0.005f));
                    payloadIndicator.value = this.transform.position.x;
                    state.Position = transform.position;
                }

                    break;

            case 1: //BLUE CAPTURING
                     if(redPushbackTimer != 4)
                     {
                        redPushbackTimer = 4;
                     }

                     // Step per tick is 0.005 plus 0.010 per pusher: one player moves it 0.015
                     // units and three move it 0.035.
                     movementController.DeltaMovement(AuxiliarMethods.DeltaDistanceVectorMoveTowards(this.transform.position, currentProgressPoint.position, 0.005f + 0.010f*playersPushing));

					payloadIndicator.value = this.transform.position.x;
                    state.Position = transform.position;

                    break;

            case 2: //RED CAPTURING

                if (redPushbackTimer >= 0)
                {
                    redPushbackTimer -= Time.deltaTime;
                }
                else if (redPushbackTimer <= 0)
                {
                    movementController.DeltaMovement(AuxiliarMethods.DeltaDistanceVectorMoveTowards(this.transform.position, checkPoints[currentNum - 1].position, 0.005f));
                    payloadIndicator.value = this.transform.position.x;
                    state.Position = transform.position;
                }
                    
                    
                    break;

            case 3: //CONTESTED

                    if (redPushbackTimer != 4)
                    {
                        redPushbackTimer = 4;
                    }
                    break;
        }
    }

    public void checkObjectiveReached()
    {
        // Exact position equality is required; firstTime blocks re-entry during the two-second
        // wait before the target advances.
        if (this.transform.position == currentProgressPoint.position && !firstTime)
        {
            firstTime = true;
            if (currentProgressPoint == checkPoints[checkPoints.Length - 1]) //CEDIDO AO BLUE TEAM (GAME WON)
            {
				gameLogic.theWinner = 0;
				gameLogic.GameWon(1);
            }
            else
            {
				// Checkpoints tagged InterimCheckPoint move the target on without the server
				// checkpoint reset or the spawn change.
				if (checkPoints [currentNum].tag != "InterimCheckPoint") {
					gameLogic.checkPointReset_Server (180);
					if (currentNum == 1) {
						gameLogic.sendChangeSpawn (1, 2, 1);
					}
				}

				// Started by name, so renaming timeBeforeChangePoint breaks this call without a
				// compile error.
				StartCoroutine("timeBeforeChangePoint");
            }
        }
    }

	IEnumerator timeBeforeChangePoint()
	{
		yield return new WaitForSeconds (2f);
		
		// The target moves on and the latch clears only after the delay; currentNum - 1 then names
		// the reached checkpoint, so rollback stops there.
		currentNum++;
		currentProgressPoint = checkPoints[currentNum];
		firstTime = false;
	}
}
