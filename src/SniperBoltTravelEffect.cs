/*
 * Moves a visual bolt from the sniper's release point to a hidden P_Sniper_Beam at 50 units per
 * second, then shows the beam and removes itself; if the beam is gone first, it removes itself as
 * well.
 */
using UnityEngine;

public class SniperBoltTravelEffect : MonoBehaviour 
{
    private C_Sniper sniperOwner;
    private P_Sniper_Beam target;
    private float speed = 50;

    void Awake()
    {
        // Hidden until Initialize has placed and rotated it.
        gameObject.SetActive(false);
    }

	public void Initialize (C_Sniper sniper, P_Sniper_Beam target)
    {
        sniperOwner = sniper;
        this.target = target;

        transform.position = sniper.BoltReleasePosition.position;
        transform.eulerAngles = new Vector3(0, 0, AuxiliarMethods.AngleBetweenPointsDegrees(sniper.BoltReleasePosition.position, target.transform.position));
        gameObject.SetActive(true);
    }

	void Update () 
    {
	    if(target != null)
	    {
             transform.position = Vector2.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
        
             if(transform.position == target.transform.position)
             {
                 target.gameObject.SetActive(true);
                 Destroy(gameObject);
             }
	    }
	    else
	    {
	         Destroy(gameObject);
	    }
	}
}
