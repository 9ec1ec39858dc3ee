/*
 * Plays a tween on target: move to Y 2 while rotating to a yaw of 135, then squash the Y scale to
 * 0.2, with a relative X move of 4 spread over the whole run; the sequence plays four times,
 * alternating forward and back.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour{

	public Transform target;

	// Use this for initialization
	void Start ()
    {

        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1))
                  .Join(target.DORotate(new Vector3(0, 135, 0), 1)
                              )
                  .Append(target.DOScaleY(0.2f, 1))
                  .Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative())
                  .SetLoops(4, LoopType.Yoyo);


    }

}
