/*
 * Relays NGUI's hover, press, click, double-click and drag messages to assignable delegates,
 * passing itself. Messages that arrive while the component is disabled are ignored.
 */
using UnityEngine;
using System;

public class UIButtonDelegate : MonoBehaviour
{
	public Action<UIButtonDelegate> onClick;
	public Action<UIButtonDelegate> onMouseOver;
	public Action<UIButtonDelegate> onMouseOut;
	public Action<UIButtonDelegate> onPress;
	public Action<UIButtonDelegate> onRelease;
	public Action<UIButtonDelegate> onDoubleClick;
	public Action<UIButtonDelegate> onDrag;

	private bool mStarted = false;
	private bool mHighlighted = false;

	void Start ()
	{
		mStarted = true;
	}

	/// <summary>
	/// A button highlighted when disabled resends hover with its current state on re-enable, so a
	/// missed hover-out reaches listeners. mStarted skips the enable before Start.
	/// </summary>
	void OnEnable ()
	{
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
	}

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if (isOver && onMouseOver != null) onMouseOver(this);
			if (!isOver && onMouseOut != null) onMouseOut(this);
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (isPressed && onPress != null) onPress(this);
			if (!isPressed && onRelease != null) onRelease(this);
			// Releasing also raises onMouseOut, so onMouseOut can run on both release and
			// hover-out.
			if (!isPressed && onMouseOut != null) onMouseOut(this);
		}
	}

	void OnClick ()
	{
		if (enabled && onClick != null) onClick(this);
	}

	void OnDoubleClick ()
	{
		if (enabled && onDoubleClick != null) onDoubleClick(this);
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && onDrag != null) onDrag(this);
	}
}
