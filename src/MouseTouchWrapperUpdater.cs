/*
 * Stores the mouse position at each frame's end, after Update, so MouseTouchWrapper's delta spans
 * exactly one frame.
 */
using ElvaRen.Framework;
using UnityEngine;

public class MouseTouchWrapperUpdater : MonoSingleton<MouseTouchWrapperUpdater>
{
	public Vector2 lastFrameMousePosition;
	
	protected override void Awake()
	{
		base.Awake();
		
		lastFrameMousePosition = Input.mousePosition;
	}
	
	void LateUpdate()
	{
		lastFrameMousePosition = Input.mousePosition;
	}
}
