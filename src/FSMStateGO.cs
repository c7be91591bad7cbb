using System;

/// <summary>
/// Base of the states that drive a component on their owner's GameObject (an Animation or an
/// Animator); it adds nothing to FSMState but the constructors they chain to.
/// </summary>
[Serializable]
public class FSMStateGO : FSMState
{
	public FSMStateGO() {}

	public FSMStateGO(IFSMObject fsmObject, string name) : base(fsmObject, name) {}

	public FSMStateGO(IFSMObject fsmObject, string name, Action<float> onUpdateState) : base(fsmObject, name, onUpdateState) {}

	public FSMStateGO(IFSMObject fsmObject, string name, Action<float> onUpdateState, Action onEnterState, Action onExitState)
		: base(fsmObject, name, onUpdateState, onEnterState, onExitState) {}

	public FSMStateGO(IFSMObject fsmObject, string name, Action<float> onUpdateState, float stateDuration, FSMState nextState)
		: base(fsmObject, name, onUpdateState, stateDuration, nextState) {}

	public FSMStateGO(IFSMObject fsmObject, string name, Action<float> onUpdateState, Action onEnterState, Action onExitState, float stateDuration, FSMState nextState)
		: base(fsmObject, name, onUpdateState, onEnterState, onExitState, stateDuration, nextState) {}
}
