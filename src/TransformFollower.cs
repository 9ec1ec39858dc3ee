using UnityEngine;


/*
* Clase componente encargada de imitar la posicion de un transform cada frame.
*/
public class TransformFollower : MonoBehaviour
{
    public Transform target = null;
    /*
    * Obtenemos una instacia de esta clase en el objeto de juego que nos pasen
    * siguiendo al target que nos pasen
    */
    public static TransformFollower CreateTransformFollower(GameObject followingObject, Transform _target)
    {
        TransformFollower transformFollower = followingObject.AddComponent<TransformFollower>();
        // Only the position is copied each frame, not rotation or scale.
        transformFollower.target = _target;
        return transformFollower;
    }

    /*
    * Hay un bug de Unity que todo el background del monitor que este jugando falle miserablemente si
    * no hacemos estos checkeos
    * https://issuetracker.unity3d.com/issues/assertion-failed-on-expression-prefabinstancecount-greaterorequal-0-upon-exiting-play-mode
    */
	private void Update()
	{
        if (target == null)
        {
            // The Unity null check is also true once the target is destroyed. Destroy(this)
            // removes only this component, not its GameObject.
            Destroy(this);
        }
        else this.transform.position = target.transform.position;
    }
}
