/*
 * Each LateUpdate lets this object cover only a fraction l = clamp01(lag × deltaTime) of its
 * movement since the last frame; lag 10 at 0.02 s covers 0.2 of the way.
 */
using UnityEngine;

public class LaggyMovement : MonoBehaviour {
	Vector3 lastPosition;
	Vector3 lastPosBeforeLag;

	public float	lag = 10;

	// Use this for initialization
	void Start () {
		lastPosition = transform.position;
	}

	void ForceMovement() {
		transform.position = lastPosBeforeLag;
	}

	void LateUpdate () {
		lastPosBeforeLag = transform.position;
		Vector3 avgV = (transform.position - lastPosition);
		float l = Mathf.Clamp01(lag * Time.deltaTime);
		Vector3 target = avgV * l;

		transform.position = lastPosition + target;

		lastPosition = transform.position;
	}
}
