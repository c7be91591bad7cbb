/*
 * When local and lossy scale match, copies the scaler's world scale into local scale each
 * LateUpdate; otherwise it logs a warning.
 */
using UnityEngine;

public class CopyLossyToLocalScale : MonoBehaviour {

	public Transform scaler;
	// Update is called once per frame
	void LateUpdate () {
		if (scaler != null) {
			if (transform.localScale != transform.lossyScale ) {
				Debug.LogWarning("CopyLossyToLocalScale cannot work beneath a scaled parent");
			}else
			transform.localScale = scaler.lossyScale;
		}
	}
}
