/*
 * Turns to face lookAt after each frame's updates, taking the target's up vector when
 * copyUpFromTarget is set.
 */
using UnityEngine;

namespace ElvaRen {
	public class LookAt : MonoBehaviour {
		public Transform lookAt;
		
		public bool copyUpFromTarget = true;
		
		void LateUpdate() {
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
}
