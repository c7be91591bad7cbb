/*
 * A state machine bound to an Animator, for states that stand for Animator states. Awake finds the
 * Animator if none is assigned, and the AddStateToList overloads create FSMMecanimState objects,
 * add them to the list and bind them to this object. Binding is what caches the Animator and the
 * name hash that each state needs before it can enter. UsePlayInsteadOfParameters is copied into
 * each state when it is bound, so changing it later affects only states bound afterwards.
 */
using System;
using UnityEngine;

public class FSMMecanim : FSMMonoBehaviour
{
	//reference to the animator object
	public Animator animator;

	/// <summary>
	/// Allows for easier use with PlayAnimation action in PlayMaker
	/// </summary>
	public bool UsePlayInsteadOfParameters { get; set; }
	protected virtual void Awake() 
	{
		if (animator == null)
		{
			// Falls back to the first Animator on this object or its children; if there is none,
			// the avatar check below throws.
			animator = GetComponentInChildren<Animator>();
		}

		if (!animator.avatar.isValid)
		{
			Debug.LogError("Avatar is Invalid: " + gameObject.name);
		}
	}
	
	protected virtual void Start()
	{
	}

	public FSMMecanimState AddStateToList(FSMMecanimState newState)
	{
		// Adds first and then binds; binding throws for any owner that is not an FSMMecanim, which
		// this overload never passes.
		states.Add(newState);
		newState.SetFSMObject(this);
		return newState;
	}

	public FSMMecanimState AddStateToList(string name)
	{
		// These overloads bind the new state themselves and then bind it again through
		// AddStateToList(FSMMecanimState), which also adds it to the list.
		FSMMecanimState newState = new FSMMecanimState(this, name);
		newState.SetFSMObject(this);
		return AddStateToList(newState);
	}

	public FSMMecanimState AddStateToList(string name, Action<float> onUpdateState)
	{
		FSMMecanimState newState = new FSMMecanimState(this, name, onUpdateState);
		newState.SetFSMObject(this);
		return AddStateToList(newState);
	}

	public FSMMecanimState AddStateToList(string name, Action<float> onUpdateState, Action onEnterState)
	{
		FSMMecanimState newState = new FSMMecanimState(this, name, onUpdateState, onEnterState, null);
		newState.SetFSMObject(this);
		return AddStateToList(newState);
	}

	public FSMMecanimState AddStateToList(string name, Action<float> onUpdateState, Action onEnterState, Action onExitState)
	{
		FSMMecanimState newState = new FSMMecanimState(this, name, onUpdateState, onEnterState, onExitState);
		newState.SetFSMObject(this);
		return AddStateToList(newState);
	}
}
