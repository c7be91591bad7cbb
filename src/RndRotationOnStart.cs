/*
 * Gives the object a random orientation once at start.
 */
using UnityEngine;

public class RndRotationOnStart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// The int overload of Random.Range excludes its maximum, so each angle is a whole degree
		// from 0 to 358.
		Vector3 rot = new Vector3(Random.Range(0, 359), Random.Range(0, 359), Random.Range(0, 359));
		transform.eulerAngles = rot;
	}
}
