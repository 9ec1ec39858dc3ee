/*
 * Keeps this object at targetObject's position plus positionalOffset, closing the gap by at most
 * one unit per frame.
 */
using UnityEngine;

public class StaticFollowElevator : MonoBehaviour
{
    public Transform targetObject;
    public Vector3 positionalOffset;

    void Update()
    {
        if (transform.position != targetObject.position + positionalOffset)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetObject.position + positionalOffset, 1);
        }
    }
}
