/*
 * A state that stands for one Animator state on layer 0, matched by the hash of the state's name.
 * Entering either plays that Animator state directly or sets a bool parameter with the same hash.
 * In parameter mode the bool is cleared from the second update onward and on exit, so it stays set
 * for one update. Each update also compares IsInState with the previous update and fires
 * OnStateEnded once when the Animator leaves the state. SetFSMObject must run before EnterState,
 * because it caches the Animator and computes the hash.
 */
using System;
using UnityEngine;

[Serializable]
public class FSMMecanimState : FSMStateGO
{
	private bool UsePlayInsteadOfParameters { get; set; }
	
 	private Animator _cachedAnimator;
	private Animator cachedAnimator { get { return _cachedAnimator; } }
	
	public int nameHash { get; private set; }
	/// <summary>
	/// True from EnterState until the first UpdateState, which is how the parameter stays set for
	/// exactly one update.
	/// </summary>
	private bool firstFrame = true;
	private bool wasInState;

	/// <summary>
	/// Called once the Animator has played this state out: it was in the state and has left it.
	/// </summary>
	public Action OnStateEnded;

	public FSMMecanimState() {}

	public FSMMecanimState(FSMMonoBehaviour fsmObject, string name, Action<float> onUpdateState, Action onEnterState, Action onExitState) : base(fsmObject, name, onUpdateState, onEnterState, onExitState) {}

	public FSMMecanimState(FSMMonoBehaviour fsmObject, string name, Action<float> onUpdateState, Action onEnterState) : base(fsmObject, name, onUpdateState,onEnterState, null) {}
	public FSMMecanimState(FSMMonoBehaviour fsmObject, string name, Action<float> onUpdateState) : base(fsmObject, name, onUpdateState,null, null) {}
	public FSMMecanimState(FSMMonoBehaviour fsmObject, string name) : base(fsmObject, name,null,null,null) {}


	public override void EnterState()
	{
		if (UsePlayInsteadOfParameters)
		{
			cachedAnimator.Play(nameHash, 0);
		}
		else
		{
			cachedAnimator.SetBool(nameHash, true);
			
		}
		// Resets the per-entry flags, so a state entered again behaves as though it were entered
		// for the first time, and a state that was left earlier cannot fire OnStateEnded right
		// away.
		firstFrame = true;
		wasInState = false;
		base.EnterState();
	}

	public override void UpdateState(float deltaTime)
	{
		// On the first update after entering, the bool is left set so the Animator can pick up the
		// transition.
		if (!firstFrame)
		{
			if (!UsePlayInsteadOfParameters)
			{
				cachedAnimator.SetBool(nameHash, false);				
			}
		}

		firstFrame = false;
		base.UpdateState(deltaTime);

		bool inState = IsInState;
		// Fires only on a true-to-false edge, that is once per stay; a state the Animator never
		// reached does not fire.
		if (wasInState && !inState && OnStateEnded != null)
		{
			OnStateEnded();
		}
		wasInState = inState;
	}

	public override void ExitState()
	{
		if (!UsePlayInsteadOfParameters)
		{
			cachedAnimator.SetBool(nameHash, false);
		}

		base.ExitState();
	}
	
	public override void SetFSMObject(IFSMObject fsmObject)
	{
		if (!(fsmObject is FSMMecanim))
		{
			// Only an FSMMecanim carries the Animator and the flag read below.
			throw new Exception("FSM object of type " + fsmObject.GetType() + " type mismatch. FSMMecanimState can ONLY be added to FSMMecanim objects");
		}

		base.SetFSMObject(fsmObject);

		_cachedAnimator = ((FSMMecanim) fsmObject).animator;
		UsePlayInsteadOfParameters = ((FSMMecanim)fsmObject).UsePlayInsteadOfParameters;

		// An empty name gives hash 0, which logs an error and will not match a real Animator
		// state.
		if (string.IsNullOrEmpty(name))
		{
			nameHash = 0;
			UnityEngine.Debug.LogError("name for a state not set int: " + fsmObject.gameObject.name);
		}
		else
		{
			nameHash = UnityEngine.Animator.StringToHash(name); 	
		}
	}
	
	/// <summary>
	/// Returns true if in current state or if the animator parameter for this state is true
	/// </summary>
	public bool IsInState
	{
		get
		{
			// Uses the same rule as FSMAutoMecanim: while a transition runs, its destination
			// counts as the state, not the one being left.
			AnimatorStateInfo nextInfo = cachedAnimator.GetNextAnimatorStateInfo(0);
			if (nextInfo.length > 0)
			{
				return nextInfo.nameHash == nameHash;
			}

			return cachedAnimator.GetCurrentAnimatorStateInfo(0).nameHash == nameHash;
		}
	}
}
