/*
 * Forwards each OnWillRenderObject callback to the assigned onWillRender delegate while the
 * component still exists.
 */
using UnityEngine;

public class OnWillRenderDelegate : MonoBehaviour
{
	public delegate void OnWillRender ();

	public OnWillRenderDelegate.OnWillRender onWillRender;

	private void OnWillRenderObject()
	{
		if (!this)
		{
			return;
		}
		if (this.onWillRender != null)
		{
			this.onWillRender.Invoke();
		}
	}
}
