using UnityEngine;

/// <summary>
/// Older state-machine animation for Lemmy with idle, eating and damage states.
/// </summary>
public class LemmyAnimation : FSMAnimation 
{
	/// <summary>
	/// Idle state, sitting still and chilling. Some blinking may be included.
	/// </summary>
	public FSMAnimationState idle;
	/// <summary>
	/// Eat Eye state, Lemmy has eaten an eye and reacts to it lovingly.
	/// </summary>
	public FSMAnimationState eatEye;
	/// <summary>
	/// Chew Eye state, Lemmy is chewing on an eye.
	/// </summary>
	public FSMAnimationState chewEye;
	/// <summary>
	/// Electric Damage state, Lemmy is currently getting electrified. 
	/// </summary>
	public FSMAnimationState electricDamage;
	/// <summary>
	/// General Damage state, Lemmy is currently getting damaged generally. Might not be 
	/// used. Perhaps a spazz out will happen instead or something like that. Might take 
	/// electric damage for all fall damage too.
	/// </summary>
	public FSMAnimationState generalDamage;

	/// <summary>
	/// Chewing and both damage states fall back to idle when they finish; eatEye and idle keep
	/// whatever next state they are given elsewhere.
	/// </summary>
	void Start()
	{
		chewEye.nextState = idle;
		electricDamage.nextState = idle;
		generalDamage.nextState = idle;
	}

	public override void BatchUpdate ()
	{
		base.BatchUpdate ();

		// Rotation is overwritten every batch update to follow the main path, so rotations set
		// elsewhere are lost.
		transform.rotation = Lemmy.Instance.positionOnMainPath.CurrentWorldRotation ();
	}

	/// <summary>
	/// Changes to the idle state.
	/// </summary>
	public void Idle()
	{
		ChangeState(idle);
	}
	/// <summary>
	/// Changes to the eat eye state.
	/// </summary>
	public void EatEye()
	{
		ChangeState(eatEye);
	}
	/// <summary>
	/// Changes to the chew eye state.
	/// </summary>
	public void ChewEye()
	{
		ChangeState(chewEye);
	}
	/// <summary>
	/// Changes to the electric damage state.
	/// </summary>
	public void ElectricDamage()
	{
		ChangeState(electricDamage);
	}
	/// <summary>
	/// Changes to the general damage state.
	/// </summary>
	public void GeneralDamage()
	{
		ChangeState(generalDamage);
	}
	/// <summary>
	/// Raises the enter animation state event, currently disabled.
	/// </summary>
	void OnEnterAnimationState()
	{
	}
}
