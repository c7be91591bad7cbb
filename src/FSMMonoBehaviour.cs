/*
 * A state machine that Unity drives through a shared batcher. Each frame the batcher calls
 * BatchUpdate and BatchLateUpdate, which forward a delta time to the current state; which delta is
 * used depends on three flags. ChangeState resets the new state, exits the old one, enters the new
 * one, then applies an optional duration and follow-up state and notifies listeners. States are
 * kept in a list, looked up by name, and bound to this object either when added or, at the latest,
 * when first entered.
 */
using ElvaRen.Framework;
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class FSMMonoBehaviour : BatchedBehavior<FSMMonoBehaviorBatcher, FSMMonoBehaviour>, IFSMObject
{
	/// <summary>
	/// When false, the scaled Time.deltaTime is used and the two flags below are ignored.
	/// </summary>
	public bool useRealDeltaTime;
	public bool ignoreMaxDeltaTime;
	/// <summary>
	/// Only read when useRealDeltaTime is set; it selects the TimeUtils deltas that pause on time
	/// stop.
	/// </summary>
	public bool realDeltaTimePauseOnTimestop;
	/// <summary>
	/// Readonly only fixes the list object; its contents change through AddStateToList. Names need
	/// not be unique, and name lookups take the first match.
	/// </summary>
	public readonly List<FSMState> states = new List<FSMState>();
	
	public Action<FSMState> onChangeState { get; set; }
	public float stateDuration
	{
		// This and the next three properties read the current state, so they throw while no state
		// is current.
		get { return currentState.stateDuration; }
	}
	public float stateTime
	{
		get { return currentState.stateTime; }
	}
	public float stateTimeLeft
	{
		// A negative duration means none is set, giving float.MaxValue. For example, a duration of
		// 3 with stateTime 1 gives 2.
		get { return stateDuration < 0? float.MaxValue : (stateDuration - currentState.stateTime); }
	}
	public float stateFraction
	{
		get { return currentState.stateFraction; }
	}
	public FSMState currentState { get; private set; }
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Picks one delta and passes it to the current state; nothing happens while there is no state.
	/// Without useRealDeltaTime, Time.deltaTime is used. With it, realDeltaTimePauseOnTimestop
	/// chooses the PauseOnTimeStop pair, and within each pair ignoreMaxDeltaTime chooses the real
	/// delta over the delta that ignores time scale.
	/// </summary>
	public virtual void BatchUpdate()
	{
	    if (currentState != null)
	    {
	        if (useRealDeltaTime)
	        {
	            if (realDeltaTimePauseOnTimestop)
	            {
	                if (ignoreMaxDeltaTime)
	                {
	                    currentState.Update(TimeUtils.realDeltaTimePauseOnTimeStop);
	                }
	                else
	                {
	                    currentState.Update(TimeUtils.deltaTimeIgnoreTimescalePauseOnTimeStop);
	                }
	            }
	            else
	            {
	                if (ignoreMaxDeltaTime)
	                {
	                    currentState.Update(TimeUtils.realDeltaTime);
	                }
	                else
	                {
	                    currentState.Update(TimeUtils.deltaTimeIgnoreTimescale);
	                }
	            }
	        }
	        else
	        {
	            currentState.Update(Time.deltaTime);
	        }

	    }
	}

	/// <summary>
	/// Makes the same delta choice as BatchUpdate but calls the state's LateUpdate.
	/// </summary>
	public virtual void BatchLateUpdate()
    {
        if (currentState != null)
        {
            if (useRealDeltaTime)
            {
                if (realDeltaTimePauseOnTimestop)
                {
                    if (ignoreMaxDeltaTime)
                    {
                        currentState.LateUpdate(TimeUtils.realDeltaTimePauseOnTimeStop);
                    }
                    else
                    {
                        currentState.LateUpdate(TimeUtils.deltaTimeIgnoreTimescalePauseOnTimeStop);
                    }
                }
                else
                {
                    if (ignoreMaxDeltaTime)
                    {
                        currentState.LateUpdate(TimeUtils.realDeltaTime);
                    }
                    else
                    {
                        currentState.LateUpdate(TimeUtils.deltaTimeIgnoreTimescale);
                    }
                }
            }
            else
            {
                currentState.LateUpdate(Time.deltaTime);
            }

        }
    }

	/// <summary>
	/// A linear search that takes the first state with this name. If none matches, it logs a
	/// warning and leaves the current state as it is.
	/// </summary>
	public void ChangeState(string stateName)
	{
		FSMState newState = null;
		for (int i = 0; i < states.Count; i++)
		{
			if (states[i].name == stateName)
			{
				newState = states[i];
				break;
			}
		}

		if (newState != null)
		{
			ChangeState(newState);
		}
		else
		{
			Debug.LogWarning("There is no state with the name " + stateName);
		}
	}

	/// <summary>
	/// The same lookup as above, then passes the duration and next state through.
	/// </summary>
	public void ChangeState(string stateName, float stateDuration, FSMState nextState)
	{
		FSMState newState = null;
		for (int i = 0; i < states.Count; i++)
		{
			if (states[i].name == stateName)
			{
				newState = states[i];
				break;
			}
		}

		if (newState != null)
		{
			ChangeState(newState, stateDuration, nextState);
		}
		else
		{
			Debug.LogWarning("There is no state with the name " + stateName);
		}
	}

	/// <summary>
	/// A duration of -1 with no next state is the "no duration" form that FSMAnimationState and
	/// stateTimeLeft also test for.
	/// </summary>
	public void ChangeState(FSMState newState)
	{
		ChangeState(newState, -1f, null);
	}

	public void ChangeState(FSMState newState, float stateDuration, FSMState nextState)
	{
		// A state created outside AddStateToList is bound here on first entry, but it is not added
		// to the states list, so name lookups will not find it.
		if (!newState.fsmObjectSet)
		{
			newState.SetFSMObject(this);
		}
		
		// The order matters: the new state is reset, then the old one exits, then the new one
		// enters, and only then is the old one reset, unless it is the new one. Re-entering the
		// same state therefore resets it and calls exit before enter.
		newState.ResetState();

		if (currentState != null)
		{
			currentState.ExitState();
		}

		FSMState prevoius = currentState;
		

		currentState = newState;
		currentState.EnterState();

		if (prevoius != null && prevoius != newState)
		{
			prevoius.ResetState();
		}

		// Applied after EnterState, so code that runs during EnterState does not yet see the
		// duration or next state set here.
		currentState.OverrideDurationAndNext(stateDuration, nextState);

		// Listeners are told only after the new state has entered and its duration is applied.
		if (onChangeState != null)
		{
			onChangeState(currentState);
		}
	}

	/// <summary>
	/// Unlike ChangeState, this does not call onChangeState.
	/// </summary>
	public void ChangeToNoState()
	{
		if (currentState != null)
		{
			currentState.ExitState();
			currentState.ResetState();
			currentState = null;
		}
	}

	public FSMState AddStateToList(FSMState newState)
	{
		return AddStateToList<FSMState>(newState);
	}

	/// <summary>
	/// Adding a null handler with += leaves the delegate unchanged, so any of the three may be
	/// null.
	/// </summary>
	public FSMState AddStateToList(FSMState newState, Action<float> onUpdateState, Action onEnterState, Action onExitState)
	{	
		newState.onEnterState += onEnterState;
		newState.onUpdateState += onUpdateState;
		newState.onExitState += onExitState;
	
		return AddStateToList<FSMState>(newState);
	}

	public FSMState AddStateToList(string name, Action<float> onUpdateState, Action onEnterState, Action onExitState)
	{
		return AddStateToList<FSMState>(name, onUpdateState, onEnterState, onExitState);
	}

	public FSMState AddStateToList(string name, Action<float> onUpdateState, Action onEnterState)
	{
		return AddStateToList<FSMState>(name, onUpdateState, onEnterState);
	}

	public FSMState AddStateToList(string name)
	{
		// Routes to the generic form that takes an update handler, with no handler.
		return AddStateToList(name, null);
	}

	public FSMState AddStateToList(string name, Action<float> onUpdateState)
	{
		return AddStateToList<FSMState>(name, onUpdateState);
	}

	public T AddStateToList<T>(T newState) where T : FSMState
    {
        states.Add(newState);
		newState.SetFSMObject(this);
        return newState;
    }

	/// <summary>
	/// Unlike the single-argument generic form, this one binds the state before adding it to the
	/// list.
	/// </summary>
	public T AddStateToList<T>(T newState, Action<float> onUpdateState, Action onEnterState, Action onExitState) where T : FSMState
	{
		newState.onEnterState += onEnterState;
		newState.onUpdateState += onUpdateState;
		newState.onExitState += onExitState;
		newState.SetFSMObject(this);
		states.Add(newState);
		return newState;
	}

    public T AddStateToList<T>(string name, Action<float> onUpdateState) where T : FSMState, new()
    {
        // The state is built with its parameterless constructor and then set up with Initialize;
        // AddStateToList then adds and binds it.
        T newState = new T();
		newState.Initialize(this, name, onUpdateState, null, null);
        return AddStateToList(newState);
    }

    public T AddStateToList<T>(string name, Action<float> onUpdateState, Action onEnterState) where T : FSMState, new()
    {
        T newState = new T();
		newState.Initialize(this, name, onUpdateState, onEnterState, null);
        return AddStateToList(newState);
    }

    public T AddStateToList<T>(string name, Action<float> onUpdateState, Action onEnterState, Action onExitState) where T : FSMState, new()
    {
        T newState = new T();
		newState.Initialize(this, name, onUpdateState, onEnterState, onExitState);
        return AddStateToList(newState);
    }
	
	/// <summary>
	/// Explicit implementations that expose the component's own gameObject and transform through
	/// IFSMObject.
	/// </summary>
	GameObject IFSMObject.gameObject
	{
		get { return this.gameObject; }
	}
	
	Transform IFSMObject.transform
	{
		get { return this.transform; }
	}
	
}
