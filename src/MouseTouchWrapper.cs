/*
 * Presents one mouse button as a touch through ITouchWrapper, reading Unity's input each time a
 * property is read.
 */
using UnityEngine;

public struct MouseTouchWrapper : ITouchWrapper
{
	private int button;
	
	public MouseTouchWrapper(int button)
	{
		this.button = button;
	}
	
	public Vector2 ScreenPosition
	{
		get{return Input.mousePosition;}
	}
	
	public Vector2 deltaPosition
	{
		// Needs the updater singleton; it stores the position in LateUpdate, so this is movement
		// since last frame.
		get{return ScreenPosition - MouseTouchWrapperUpdater.Instance.lastFrameMousePosition;}
	}
	
	public TouchPhase phase
	{
		get
		{
			if (Input.GetMouseButtonDown(button))
			{
				return TouchPhase.Began;
			}
			
			if (Input.GetMouseButtonUp(button))
			{
				return TouchPhase.Ended;
			}
			
			return TouchPhase.Moved; //anything in between
		}
	}
}
