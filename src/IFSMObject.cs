using UnityEngine;

/// <summary>
/// The owner of a set of FSMStates: a timed state hands over to its next state through it.
/// </summary>
public interface IFSMObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	FSMState currentState { get; }

	void ChangeState(FSMState newState);
	void ChangeToNoState();
}
