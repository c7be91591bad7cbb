/*
 * Invokes a caller-assigned callback when its GameObject is destroyed, then drops the reference.
 */
using System;
using UnityEngine;

namespace ElvaRen.Framework {

	public class CallbackOnDestroyed : MonoBehaviour
	{
		public CallbackOnDestroyed()
		{
			
		}
		public Action DestroyedCallback { get; set; }
		void OnDestroy()
		{
			// Skips objects whose callback was never set.
			if (DestroyedCallback != null) {
				DestroyedCallback();
				DestroyedCallback = null;	// release the references to avoid leaks..
			}
		}
	}
}
