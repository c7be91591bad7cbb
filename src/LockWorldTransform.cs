/*
 * Holds the world position and rotation at stored values while locked. While unlocked, the stored
 * values follow the transform each LateUpdate, so locking keeps the latest pose.
 */
using UnityEngine;

public class LockWorldTransform : MonoBehaviour {
	public bool lockPosition;
	public bool lockRotation;
	
	public Vector3 position;
	public Quaternion rotation;
	
	void Awake() {
		this.position = transform.position;
		this.rotation = transform.rotation;
	}
	
	void LateUpdate() {
		if (lockPosition) {
			transform.position = this.position;
		} else {
			this.position = transform.position;
		}
		if (lockRotation) {
			transform.rotation = this.rotation;
		} else {
			this.rotation = transform.rotation;
		}
	}
}
