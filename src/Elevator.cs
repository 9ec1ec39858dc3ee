/*
 * Moves a platform back and forth between two transforms on the server and mirrors its position to
 * clients through the replicated state.
 */
using UnityEngine;
using Bolt;

public class Elevator : EntityBehaviour<IElevatorState> {

    public Transform point1;
    public Transform point2;
    public float timerStock;
    public float speed;

    Transform currentPoint;
    float timer;

	// Use this for initialization
	void Start () {
        currentPoint = point1;
        // Starting at half the period means the first switch to point2 comes after half a
        // timerStock.
        timer = timerStock / 2;
	}

    public override void SimulateOwner()
    {
        if (BoltNetwork.isServer)
        {
            if(timer <= 0)
            {
                timer = timerStock;
                changePosition();
            }
            timer -= BoltNetwork.frameDeltaTime;

            // MoveTowards caps each tick's step at speed units, so speed is a per-tick distance.
            transform.position = Vector2.MoveTowards(transform.position, currentPoint.position, speed);
            state.Position = transform.position;
        }
    }

    private void FixedUpdate()
    {
        if(entity.isAttached)
        {
            if (BoltNetwork.isClient)
            {
                transform.position = state.Position;
            }
        }
    }

    public void changePosition()
    {
        if (currentPoint == point1)
            currentPoint = point2;

        else if (currentPoint == point2)
            currentPoint = point1;
    }

}
