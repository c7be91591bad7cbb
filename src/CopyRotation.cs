using UnityEngine;

/// <summary>
/// Also runs in the editor outside play mode.
/// </summary>
[ExecuteInEditMode]
public class CopyRotation : MonoBehaviour {
	
	public Transform copyFrom;

	// Update is called once per frame
	void LateUpdate () {
		if (copyFrom != null) {
			transform.rotation = copyFrom.rotation;
		}
	}
}
