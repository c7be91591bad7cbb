/*
 * A state-machine behaviour that holds the legacy Animation component on which FSMAnimationState
 * plays its clips.
 */
using UnityEngine;

public class FSMAnimation : FSMMonoBehaviour
{

	public Animation animation;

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
	
}
