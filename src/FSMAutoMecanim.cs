/*
 * A Mecanim state machine that follows the Animator rather than driving it. After the usual late
 * update, if the current state no longer matches layer 0 of the Animator, it looks for the state
 * whose name hash equals the Animator's target state and switches to it.
 */
using UnityEngine;

public class FSMAutoMecanim : FSMMecanim
{
	/// <summary>
	/// Hides the base property and casts it, so this is null when the current state is not an
	/// FSMMecanimState; a current state must be set before the first late update.
	/// </summary>
	public new FSMMecanimState currentState
	{
		get
		{
			return base.currentState as FSMMecanimState;
		}
	}
	public override void BatchLateUpdate()
	{
		base.BatchLateUpdate();
		if (!currentState.IsInState)
		{
			AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
			int compareTo = 0;
			// A next state with a length above zero means a transition is under way, so its
			// destination is matched instead of the state being left.
			if (nextInfo.length > 0)
			{
				compareTo = nextInfo.nameHash;
			}
			else
			{
				compareTo = animator.GetCurrentAnimatorStateInfo(0).nameHash;
			}

			for (int i = 0; i < states.Count; i++)
			{
				FSMMecanimState s = states[i] as FSMMecanimState;
				if (s.nameHash == compareTo)
				{
					ChangeState(s);
					return;
				}
			}

			// Reached only when no listed state has a matching name hash; the current state is
			// left unchanged.
			Debug.LogError("FSMAutoMecanim failed to find current state, check setup");
		}
	}
}
