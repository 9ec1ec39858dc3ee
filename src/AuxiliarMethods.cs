using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Bolt;
using DG.Tweening;


public static class AuxiliarMethods
{
	/*
	* Metodo que conecta entidades con una conexion Bolt.
	* Se usa para que las entidades mantengan cohesion de red.
	* Mientras una entidad no este en el scope de una conexion, esa conexion no recibira actualizaciones sobre esa entidad.
	* Este metodo es recomendable llamarlo tras conectar a todos los usuarios
	* y llamarlo para todos los usarios cuando ya estamos esperando para empezar la batalla.
	*/
	public static void ScopeAllEntitiesToConnection(BoltConnection conn, bool val)
	{
		// The same value is applied to every entity currently known to Bolt.
		foreach (BoltEntity entity in BoltNetwork.entities)
		{
			entity.SetScope(conn, val);
		}
	}

	/* Este metodo es una corutina que espera un time y luego llama a la accion que le pasemos
	*/
	public static IEnumerator WaitAndAction(float time, System.Action action)
    {
         // Must be run through StartCoroutine. WaitForSeconds uses scaled game time.
         yield return  new WaitForSeconds(time);
		 action();
    }


	/*
	* Calcula el angulo entre dos puntos
	* Devuelve el angulo en grados que hay entre p1 y p2
	*/
	public static float AngleBetweenPointsDegrees(Vector2 p1, Vector2 p2)
    {
        float angle = Mathf.Atan2(p2.y - p1.y, p2.x - p1.x) * Mathf.Rad2Deg;

        // Atan2 gives -180..180, which is shifted into 0..360. For example, -90 becomes 270.
        if (angle < 0)
        {
            angle = 360 + angle;
        }
        return angle;
    }

	/*
	* Calcula el angulo entre dos puntos
	* Devuelve el angulo en radianes que hay entre p1 y p2
	*/
	public static float AngleBetweenPointsRadians(Vector2 p1, Vector2 p2)
    {
        // Unlike the degrees version, this stays in -PI..PI.
        float angle = Mathf.Atan2(p2.y - p1.y, p2.x - p1.x);
        return angle;
    }

	/*
	* Devuelve el angulo en grados entre el origen y vect, esto es: el angulo en grados que 
	* tiene el vector respecto del origen
	*/
	public static float AngleVector(Vector2 vect)
    {
        return AngleBetweenPointsDegrees(Vector2.zero, vect);
    }

	/*
	* Devuelve el angulo en radianes entre el origen y vect, esto es: el angulo en radianes que 
	* tiene el vector respecto del origen
	*/
	public static float AngleVectorRadians(Vector2 vect)
    {
        return AngleBetweenPointsRadians(Vector2.zero, vect);
    }

	public static Vector2 AngleDegreesToNormalizedVector(float angle)
    {
        // Degrees to radians, so 90 becomes PI/2 and gives (0, 1). The result always has length 1.
        float angInRadians = Mathf.PI * angle / 180f;
        return new Vector2(Mathf.Cos(angInRadians), Mathf.Sin(angInRadians));
    }


	/*
	* Convierte un vector 3 a un vector 2
	*/
	public static Vector2 V3toV2(Vector3 v3)
{
    // The z component is dropped.
    return (Vector2)v3;
}

	/*
	* Clamp a magnitude in a vector, doing it that way we conserve de direction of the vector
	* a minimun and max values designate the range where to clamp
	* This method clamps the magnitude not just x or y independently
	*/
	public static Vector2 ClampVector2(Vector2 v, float min, float max)
    {
        float mag = v.magnitude;
        // A zero vector normalizes to zero, so it stays zero even when min is above zero.
        if (mag < min)
        {
            return v.normalized * min;
        }
        else if (mag > max)
        {
            return v.normalized * max;
        }
        else
        {
            return v;
        }
    }

	/*
	* Dos parametros son vectores y un float. Los vectores son la posición actual y la posicion objetivo, y el float es la distancia máxima recorrida. 
	* El método devuelve el vector de vectorActual a vectorObjetivo que es más corto o igual a maxDistanceDelta.
	*/   
    public static Vector2 DeltaDistanceVectorMoveTowards(Vector2 current, Vector2 target, float maxDeltaDistance)
    {
        Vector2 dVector = target - current;
        // Returns a displacement, not a new position. With current (0,0), target (3,4) and max 2,
        // the result is (1.2, 1.6).
        if (dVector.magnitude > maxDeltaDistance)
        {
            return dVector.normalized * maxDeltaDistance;
        }
        else return dVector;
    }
    
    // Coloracion de teams
    public static Color GetTeamColor(int teamID)
    {
        // Any id other than 0 gets the second colour.
        if (teamID == 0)
            return new Color(0, 0.13f, 1.0f, 0.785f);
        else
            return new Color(0.855f, 0.075f, 0.122f, 0.785f);
    }


	/*
	* Cambiar del Team 0 al 1 y del 1 al 0
	* Si es mas de dos teams habra que modificarlo
	*/
	public static int OtherTeam(int team)
	{
		// Any value other than 0 maps to 0.
		return (team == 0) ? 1 : 0;
	}

	/*
	Metodo que comprueba si una layer esta en un layerMask
	*/
	public static bool isLayerInLayerMask(int layerID, int layerMask)
	{
		// True when OR'ing the layer bit leaves the mask unchanged. For example, layer 3 gives bit
		// 8.
		if (layerMask == (layerMask | (1 << layerID)))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/**
	 * Metodo que recibe como parte una imagen y un float alpha para modificar su transparencia
	 * */
	public static void SetImageAlpha(this Image targetImage, float alpha)
	{
		// Color is a struct, so it is copied, changed and assigned back.
		Color color = targetImage.color;
		color.a = alpha;
		targetImage.color = color;
	}

	/**
	 * Metodo que recibe como parte un sprite renderer y un float alpha para modificar su transparencia
	 * */
	public static void SetSpriteRendererAlpha(SpriteRenderer spriteRenderer, float alpha)
	{
		Color color = spriteRenderer.color;
		color.a = alpha;
		spriteRenderer.color = color;
	}



	// Code to detect the overlaping units
	public static bool OverlapedBoxesColliders2D(BoxCollider2D collider1, BoxCollider2D collider2)
	{
		// The comparisons are strict, so boxes with touching edges count as overlapping.
		if (collider1.bounds.min.x > collider2.bounds.max.x) return false;
		if (collider1.bounds.min.y > collider2.bounds.max.y) return false;
		if (collider1.bounds.max.x < collider2.bounds.min.x) return false;
		if (collider1.bounds.max.y < collider2.bounds.min.y) return false;
		return true;
	}

	public static bool OvelapedRects(Vector2 rect1Center, Vector2 rect1Size, Vector2 rect2Center, Vector2 rect2Size)
	{
		// Half the size on each side of the centre gives the corners.
		Vector2 r1Max = rect1Center + rect1Size / 2.0f;
		Vector2 r1Min = rect1Center - rect1Size / 2.0f;
		Vector2 r2Max = rect2Center + rect2Size / 2.0f;
		Vector2 r2Min = rect2Center - rect2Size / 2.0f;

		if (r1Min.x > r2Max.x) return false;
		if (r1Min.y > r2Max.y) return false;
		if (r1Max.x < r2Min.x) return false;
		if (r1Max.y < r2Min.y) return false;
		return true;
	}

	public static bool OverlapedCircles(Vector2 circle1Center, float circle1Radius, Vector2 circle2Center, float circle2Radius)
	{
		float vectorSize = (circle2Center - circle1Center).magnitude;
		// Strict less-than, so touching circles do not overlap, unlike the rectangle checks.
		return vectorSize < circle1Radius + circle2Radius;
	}

	public static bool OverlapedRectAndCircle(Vector2 rectCenter, Vector2 rectSize, Vector2 circleCenter, float circleRadius)
	{
		Vector2 rectMax = rectCenter + rectSize / 2;
		Vector2 rectMin = rectCenter - rectSize / 2;
		// This is the point of the rectangle closest to the circle centre. A centre inside the
		// rectangle gives distance 0.
		Vector2 nearestPoint = new Vector2(
			Mathf.Clamp(circleCenter.x, rectMin.x, rectMax.x),
			Mathf.Clamp(circleCenter.y, rectMin.y, rectMax.y)
		);
		return (circleCenter - nearestPoint).magnitude < circleRadius;
	}
}
