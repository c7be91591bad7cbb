/*
 * A state that plays one clip on its owner's legacy Animation component. Binding the state to its
 * owner registers the clip under its own name, and entering cross-fades to it over blendIn
 * seconds. If the state has a set duration and the clip does not loop, the clip's speed is set to
 * zero, and each update moves its normalized time to the state's fraction, so the clip spans the
 * state's duration exactly.
 */
using System;
using UnityEngine;
using Object = System.Object;

[Serializable]
public class FSMAnimationState : FSMStateGO
{
	public AnimationClip animClip;
	public float blendIn;
	/// <summary>
	/// Playback speed used when the clip runs on its own, that is a looping clip or a state with no
	/// set duration.
	/// </summary>
	public float loopSpeed = 1f;

	private Animation anim;
	private AnimationState animState;

	public FSMAnimationState(){}

	public FSMAnimationState(AnimationClip animClip, FSMAnimation fsmObject, string name) : base(fsmObject, name)
	{
		this.animClip = animClip;
	}

	public FSMAnimationState(AnimationClip animClip, FSMAnimation fsmObject, string name, Action<float> onUpdateState) : base(fsmObject, name, onUpdateState)
	{
		this.animClip = animClip;
	}

	public FSMAnimationState(AnimationClip animClip, FSMAnimation fsmObject, string name, Action<float> onUpdateState, Action onEnterState, Action onExitState) : base(fsmObject, name, onUpdateState, onEnterState, onExitState)
	{
		this.animClip = animClip;
	}

	public FSMAnimationState(AnimationClip animClip, FSMAnimation fsmObject, string name, Action<float> onUpdateState, float stateDuration, FSMState nextState) : base(fsmObject, name, onUpdateState,stateDuration, nextState)
	{
		this.animClip = animClip;
	}

	public FSMAnimationState(AnimationClip animClip, FSMAnimation fsmObject, string name, Action<float> onUpdateState, Action onEnterState, Action onExitState, float stateDuration, FSMState nextState) : base(fsmObject, name, onUpdateState, onEnterState, onExitState,stateDuration,  nextState)
	{
		this.animClip = animClip;
	}

	public override void SetFSMObject(IFSMObject fsmObject)
	{
		this.fsmObject = fsmObject;
		// The cast throws if the owner is not an FSMAnimation.
		anim = ((FSMAnimation)fsmObject).animation;

		if (anim && animClip != null)
		{
			// Registering the clip under its own name is what lets CrossFade and the indexer below
			// look it up by name.
			anim.AddClip(animClip, animClip.name);
		}
	}

	public override void EnterState()
	{
		base.EnterState();
		if (anim && animClip != null)
		{
			anim.CrossFade(animClip.name, blendIn);
			animState = anim[animClip.name];
			// A duration of -1 means none is set. With a duration and a non-looping clip, speed is
			// zero so that UpdateState alone positions the clip; any other case lets it play at
			// loopSpeed.
			if (stateDuration != -1f && animState.wrapMode != WrapMode.Loop)
			{
				animState.speed = 0f;
			}
			else
			{
				animState.speed = loopSpeed;
			}
		}
	}

	public override void UpdateState(float deltaTime)
	{
		base.UpdateState(deltaTime);
		// Same condition as in EnterState, plus a null check, because animState stays null until
		// EnterState has run with a clip and an Animation.
		if (stateDuration != -1f && animState != null && animState.wrapMode != WrapMode.Loop && animState)
		{
			animState.normalizedTime = stateFraction;
		}
	}

	public override void ExitState()
	{
		base.ExitState();
	}

}
