/*
 * A component that destroys itself in Awake while playing, so it only remains in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorBehaviour : MonoBehaviour {
	
	/// <summary>
	/// Subclasses that override Awake must call this base method to keep the self-removal.
	/// </summary>
	protected virtual void Awake () {
		if (Application.isPlaying) {
			Destroy(this);
		}
	}
}
