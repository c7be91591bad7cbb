// Stand-in for NGUI's controls and EventDelegate (Tasharen, global namespace). Buttons and toggles keep their
// state and call the handlers in their EventDelegate lists when clicked or changed (a test sends "OnClick" to
// the object, as NGUI's UICamera would); nothing is drawn or tweened.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	/// <summary>Adds the callback unless the list already holds it; returns its delegate.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate del in list)
		{
			if (del.mCallback == callback) return del;
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Calls every delegate in order; handlers may add to the list while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null) list[i].Execute();
		}
	}
}

public abstract class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Disabled,
	}

	protected State mState = State.Normal;

	/// <summary>NGUI tweens the target's colour to the state's; the stand-in keeps the state.</summary>
	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}

	public void UpdateColor(bool instant)
	{
		SetState(mState, instant);
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	static UIButton current;
	bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	/// <summary>Setting a different value calls onChange with current set to this toggle.</summary>
	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
