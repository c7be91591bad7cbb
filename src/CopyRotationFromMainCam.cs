/*
 * Each LateUpdate, including in edit mode, copies the main camera's rotation. It also moves by
 * copyMovementFraction of the camera's movement since the last frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyRotationFromMainCam : MonoBehaviour {
	
	public float copyMovementFraction = 0f;
	private Vector3 lastMainCamPos = Vector3.zero;
	private bool lastPosSet = false;
	
	// Update is called once per frame
	void LateUpdate () {
		if (Camera.main != null) {
			transform.rotation = Camera.main.transform.rotation;
			// The first frame only records the camera position, avoiding a jump from the zero
			// start value. Afterwards, with fraction 0.5 and the camera moving by 2, this object
			// moves 1.
			if (lastPosSet) {
				var dir = Camera.main.transform.position - lastMainCamPos;
				transform.position += dir * copyMovementFraction;
			}
			lastMainCamPos = Camera.main.transform.position;
			lastPosSet = true;
		}
	}
}
