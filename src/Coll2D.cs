/*
 * Holds a speed together with a raycast hit. The copy constructor and SetValues copy both fields;
 * RaycastHit2D is a struct, so the hit is copied by value.
 */
using UnityEngine;

public class Coll2D
{
	public float speed;
	public RaycastHit2D raycastHit;

	public Coll2D ()
	{
	
	}

	public Coll2D (float _speed, RaycastHit2D _raycastHit)
	{
		this.speed = _speed;
		this.raycastHit = _raycastHit;
	}

	public Coll2D (Coll2D collToCopy)
	{
		this.speed = collToCopy.speed;
		this.raycastHit = collToCopy.raycastHit;
	}

	public void SetValues (float _speed, RaycastHit2D _raycastHit)
	{
		this.speed = _speed;
		this.raycastHit = _raycastHit;
	}
}
