/*
 * Moves an entity along x at a random speed inside its space. SetInitialState puts it anywhere in
 * the box. Once it passes the far x edge, ResetState gives it a new speed and brings it back at
 * the opposite edge with a new random y and z.
 */
using UnityEngine;

public class BackgroundEntityLinearMovement : BackgroundEntity 
{
    private float speed;
    public float minSpeed = 0.05f;
    public float maxSpeed = 0.3f;
    public bool moveLeft = true;

    public override void SetInitialState()
    {
        base.SetInitialState();
        transform.position = entitySpace.RandomSpacePosition();
        // Speed is in world units per second, since Update scales it by Time.deltaTime.
        speed = entitySpace.random.Range(minSpeed, maxSpeed);
    }

    public override void ResetState()
    {
        base.ResetState();
        speed = entitySpace.random.Range(minSpeed, maxSpeed);

        if (moveLeft)
        {
            // A left mover comes back at max.x, the edge it moves away from, so it crosses the
            // whole width again.
            transform.position = new Vector3(entitySpace.max.x, entitySpace.random.Range(entitySpace.min.y, entitySpace.max.y), entitySpace.random.Range(entitySpace.min.z, entitySpace.max.z));
        }
        else
        {
            transform.position = new Vector3(entitySpace.min.x, entitySpace.random.Range(entitySpace.min.y, entitySpace.max.y), entitySpace.random.Range(entitySpace.min.z, entitySpace.max.z));
        }
    }

    protected override void Update()
    {
        base.Update();

        if (moveLeft)
        {
            transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);

            // Only the x bound is checked, because y and z never change between resets.
            if (transform.position.x < entitySpace.min.x)
            {
                ResetState();
            }
        }
        else
        {
            transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);

            if (transform.position.x > entitySpace.max.x)
            {
                ResetState();
            }
        }
    }
}
