using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One state of an FSMMonoBehaviour. A state with a duration of 0 or more hands over to its next
/// state once its time has run out, or ends when it has none; -1 means no fixed length.
/// </summary>
[Serializable]
public class FSMState
{
	private class TimedEvent
	{
		public Action action;
		public float time;
		public bool isFraction;
		public bool fired;
	}

	public string name;
	public float stateDuration = -1f;
	[NonSerialized]
	public FSMState nextState;

	public Action onEnterState;
	public Action<float> onUpdateState;
	public Action onExitState;
	public Action<float> onLateUpdateState;

	protected IFSMObject fsmObject;

	private float _stateTime;
	private readonly List<TimedEvent> timedEvents = new List<TimedEvent>();

	// The state's own duration and next state while ChangeState has overridden them for one entry.
	private bool durationOverridden;
	private float ownDuration;
	private bool nextOverridden;
	private FSMState ownNext;

	public float stateTime
	{
		get { return _stateTime; }
	}

	/// <summary>
	/// 0 to 1 across stateDuration; a state without a duration stays at 0.
	/// </summary>
	public float stateFraction
	{
		get
		{
			if (stateDuration < 0f)
			{
				return 0f;
			}
			return stateDuration > 0f ? Mathf.Clamp01(_stateTime / stateDuration) : 1f;
		}
	}

	public bool fsmObjectSet
	{
		get { return fsmObject != null; }
	}

	public FSMState() {}

	public FSMState(IFSMObject fsmObject, string name, Action<float> onUpdateState = null, Action onEnterState = null, Action onExitState = null)
	{
		Initialize(fsmObject, name, onUpdateState, onEnterState, onExitState);
	}

	public FSMState(IFSMObject fsmObject, string name, Action<float> onUpdateState, float stateDuration, FSMState nextState)
		: this(fsmObject, name, onUpdateState, null, null, stateDuration, nextState) {}

	public FSMState(IFSMObject fsmObject, string name, Action<float> onUpdateState, Action onEnterState, Action onExitState, float stateDuration, FSMState nextState)
	{
		Initialize(fsmObject, name, onUpdateState, onEnterState, onExitState);
		this.stateDuration = stateDuration;
		this.nextState = nextState;
	}

	public void Initialize(IFSMObject fsmObject, string name, Action<float> onUpdateState, Action onEnterState, Action onExitState)
	{
		this.fsmObject = fsmObject;
		this.name = name;
		this.onUpdateState = onUpdateState;
		this.onEnterState = onEnterState;
		this.onExitState = onExitState;
	}

	public virtual void SetFSMObject(IFSMObject fsmObject)
	{
		this.fsmObject = fsmObject;
	}

	public virtual void EnterState()
	{
		if (onEnterState != null)
		{
			onEnterState();
		}
	}

	public virtual void ExitState()
	{
		if (onExitState != null)
		{
			onExitState();
		}
	}

	public virtual void UpdateState(float deltaTime)
	{
		if (onUpdateState != null)
		{
			onUpdateState(deltaTime);
		}
	}

	public void Update(float deltaTime)
	{
		_stateTime += deltaTime;
		UpdateState(deltaTime);

		// The update may have changed state already; then this state was reset and stays quiet.
		if (fsmObject.currentState != this)
		{
			return;
		}

		for (int i = 0; i < timedEvents.Count; i++)
		{
			TimedEvent timedEvent = timedEvents[i];
			if (!timedEvent.fired && (timedEvent.isFraction ? stateFraction : _stateTime) >= timedEvent.time)
			{
				timedEvent.fired = true;
				timedEvent.action();
			}
		}

		if (stateDuration >= 0f && _stateTime >= stateDuration && fsmObject.currentState == this)
		{
			if (nextState != null)
			{
				fsmObject.ChangeState(nextState);
			}
			else
			{
				fsmObject.ChangeToNoState();
			}
		}
	}

	public void LateUpdate(float deltaTime)
	{
		if (onLateUpdateState != null)
		{
			onLateUpdateState(deltaTime);
		}
	}

	/// <summary>
	/// Fires the action once per entry, when stateTime passes time.
	/// </summary>
	public void AddTimedEvent(Action action, float time)
	{
		timedEvents.Add(new TimedEvent { action = action, time = time });
	}

	/// <summary>
	/// Fires the action once per entry, when stateFraction passes fraction.
	/// </summary>
	public void AddTimedEventFraction(Action action, float fraction)
	{
		timedEvents.Add(new TimedEvent { action = action, time = fraction, isFraction = true });
	}

	/// <summary>
	/// Restarts the clock and the timed events, and gives back the state's own duration and next
	/// state if the last entry overrode them.
	/// </summary>
	public void ResetState()
	{
		_stateTime = 0f;
		for (int i = 0; i < timedEvents.Count; i++)
		{
			timedEvents[i].fired = false;
		}
		if (durationOverridden)
		{
			stateDuration = ownDuration;
			durationOverridden = false;
		}
		if (nextOverridden)
		{
			nextState = ownNext;
			nextOverridden = false;
		}
	}

	/// <summary>
	/// Overrides the duration and next state for this entry only; -1 and null keep the state's own.
	/// </summary>
	public void OverrideDurationAndNext(float stateDuration, FSMState nextState)
	{
		if (stateDuration >= 0f)
		{
			ownDuration = this.stateDuration;
			durationOverridden = true;
			this.stateDuration = stateDuration;
		}
		if (nextState != null)
		{
			ownNext = this.nextState;
			nextOverridden = true;
			this.nextState = nextState;
		}
	}
}
