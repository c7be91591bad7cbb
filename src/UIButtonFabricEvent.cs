/*
 * Posts one Fabric audio event when the NGUI message chosen by trigger arrives while the component
 * is enabled.
 */
using UnityEngine;

public class UIButtonFabricEvent : MonoBehaviour {

	/// <summary>
	/// OnMouseOver and OnMouseOut match OnHover true and false. OnPress and OnRelease match OnPress
	/// true and false.
	/// </summary>
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public FabricAudioEventTrigger audioEvent;

	public Trigger trigger = Trigger.OnClick;

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut))
			{
				audioEvent.PostEvent();
			}
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease))
			{
				audioEvent.PostEvent();
			}
		}
	}

	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick) 
			audioEvent.PostEvent();
	}

}
