/*
 * Moves a server-driven payload between two endpoints according to which team has living players
 * within a radius of it. On the owner, SimulateOwner runs only once the game has started and only
 * on the server: it counts nearby players, broadcasts a change of owner through the mode, steps
 * the payload and checks whether it has reached an end. The position is replicated through
 * state.Position, and clients copy it back every frame and use it to drive the progress slider.
 * gameLogic must be assigned before SimulateOwner or Update runs, because both read it
 * unconditionally.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CollidableObjectsMovement))]
public class Payload : Bolt.EntityBehaviour<IPayloadBase>
{
    [System.NonSerialized]
    public GameObject thePayload;
    [System.NonSerialized]
    public SpriteRenderer payloadRenderer;
    [System.NonSerialized]
    public BoxCollider2D colliderBox;

    [System.NonSerialized]
    public Dominion gameLogic;

    [System.NonSerialized]
    public CollidableObjectsMovement movementController;

    public LayerMask playerLayer;

    public Transform T1EndPoint;
    public Transform T2EndPoint;

    [System.NonSerialized]
    public int currentOwner;

    [System.NonSerialized]
    public int playersPushing;

    public Slider payloadIndicator;

    [System.NonSerialized]
    public int theWinner;

    [System.NonSerialized]
    public float SpeedModifier;


    void Awake()
    {
        movementController = gameObject.GetComponent<CollidableObjectsMovement>();
    }

    public override void Attached()
    {
        thePayload = gameObject;
        payloadRenderer = thePayload.GetComponent<SpriteRenderer>();
        colliderBox = thePayload.GetComponent<BoxCollider2D>();
        // Seeds the replicated position so that clients start at the placed location.
        state.Position = transform.position;
    }

    public override void SimulateOwner()
    {
        if (gameLogic.gameStarted && BoltNetwork.isServer)
        {
            int thisOwner = checkPlayersNearby();
            // An owner event is broadcast only when the owner changes, not on every tick.
            if (currentOwner != thisOwner)
            {
                currentOwner = thisOwner;
                OnOwnerChanged();
            }

            MovePayload();
            checkObjectiveReached();
        }
    }

    void Update()
    {
        if (gameLogic.gameStarted && BoltNetwork.isClient)
        {
            transform.position = state.Position;
            payloadIndicator.value = transform.position.x;
        }
    }



    public void OnOwnerChanged()
    {
        gameLogic.sendOwnerChange(currentOwner, 1);
    }

    public void MovePayload()
    {
        // Halves the speed while the capture point is held by a team other than the payload's
        // owner. An unowned capture point (0) leaves full speed.
        if (gameLogic.CapturePoint.currentOwner != 0 && currentOwner != gameLogic.CapturePoint.currentOwner)
        {
            SpeedModifier = 0.5f;
        } else
        {
            SpeedModifier = 1.0f;
        }

        switch(currentOwner)
        {
            case 0:
                // nothing no one near payload.
                break;
            // Each step is 0.01 per pushing player times the modifier. Three pushers move 0.03
            // units per simulation step at full speed, or 0.015 when halved.
            case 1:
                // move left. close t1 endpoint
                movementController.DeltaMovement(AuxiliarMethods.DeltaDistanceVectorMoveTowards(transform.position, T1EndPoint.position, 0.01f * playersPushing * SpeedModifier));

                // Update copies the position only on clients, so the server sets its own slider
                // and the replicated state here.
                payloadIndicator.value = transform.position.x;
                state.Position = transform.position;
                break;
            case 2:
                // move right, close t2 endpoint
                movementController.DeltaMovement(AuxiliarMethods.DeltaDistanceVectorMoveTowards(transform.position, T2EndPoint.position, 0.01f * playersPushing * SpeedModifier));


                payloadIndicator.value = transform.position.x;
                state.Position = transform.position;
                break;
            case 3:
                //contested do nothing;
                break;
        }
    }

    public void checkObjectiveReached()
    {
        // Compares floats exactly, so a win needs the movement to land precisely on an endpoint's
        // x. The T1 end gives winner 0 and the T2 end gives winner 1, and GameWon(1) is called on
        // every step in which this holds.
        if (transform.position.x == T1EndPoint.position.x)
        {
            theWinner = 0;
            gameLogic.GameWon(1);
        } else if (transform.position.x == T2EndPoint.position.x)
        {
            theWinner = 1;
            gameLogic.GameWon(1);
        }       
    }

    /// <summary>
    /// Returns 1 when only non-team-1 players are inside the 4-unit circle, which moves the payload
    /// toward T1, and 2 when only team-1 players are, which moves it toward T2. It returns 3 when
    /// both teams are present and 0 when neither is. For example, two team-2 players and no team-1
    /// players give 1 with playersPushing 2. Dead players are skipped, and every hit must carry a
    /// CharacterBase.
    /// </summary>
    public int checkPlayersNearby()
    {
        //Check Collider Area, If x players are in between, Push obj to endpoint.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(colliderBox.bounds.center, 4f, Vector2.up, 0, playerLayer);

        int team1 = 0;
        int team2 = 0;

        foreach (RaycastHit2D hit in hits)
        {
            CharacterBase pPlayer = hit.collider.gameObject.GetComponent<CharacterBase>();
            if (!pPlayer.state.Dead)
            {
                if (pPlayer.playerManager.state.playerTeam == 1) { team1++; } else { team2++; }
            }
        }

        // For results 0 and 3 playersPushing keeps its previous value, which MovePayload does not
        // use in those cases.
        if (team1 == 0 && team2 != 0)
        {
            playersPushing = team2;
            return 1;
        }
        else if (team2 == 0 && team1 != 0)
        {
            playersPushing = team1;
            return 2;
        }
        else if (team2 != 0 && team1 != 0)
        {
            return 3;
        }

        return 0;
    }
}
