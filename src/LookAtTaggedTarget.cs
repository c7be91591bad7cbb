/*
 * Turns each LateUpdate to face the first object found with the lookAtTagged tag, optionally
 * taking its up vector. While none is found, or after it is destroyed, the search repeats every
 * frame.
 */
using UnityEngine;

public class LookAtTaggedTarget : MonoBehaviour {
	public string lookAtTagged;
	Transform lookAt;
	
	public bool copyUpFromTarget = true;
	
	void Start() {
		GameObject go = GameObject.FindGameObjectWithTag(lookAtTagged);
		lookAt = go != null ? go.transform : null;
	}
	
	void LateUpdate() {
		
		if (lookAt == null)	{
			GameObject go = GameObject.FindGameObjectWithTag(lookAtTagged);
			lookAt = go != null ? go.transform : null;
		}
		
		if (lookAt == null) {
			return;
		}
		
		if (copyUpFromTarget) {
			transform.LookAt(lookAt, lookAt.up);
		} else {
			transform.LookAt(lookAt);
		}
	}
}
