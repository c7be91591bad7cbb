/*
 * Sets the condition when Lemmy enters this trigger on one side of its local z plane and leaves on
 * the other side. A LemmyDeath message clears the in-collider flag, so the next entry is recorded
 * afresh.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Framework;

public class ConditionLemmyPassThroughHole : BaseCondition
{
	private float locaZPositionSignOnEnter;
	private bool lemmyInCollider;

	protected override void Start()
	{
		base.Start ();
		MessageSystem.Register<LemmyDeath>(OnLemmyDeath, this );
	}

	private void OnLemmyDeath(LemmyDeath message)
	{
		lemmyInCollider = false;
	}

	private void TriggeredByLemmyEnter(Collider collider)
	{
		if(lemmyInCollider) return;
		lemmyInCollider = true;
		locaZPositionSignOnEnter = Mathf.Sign(this.transform.InverseTransformPoint(Lemmy.Instance.transform.position).z);
	}

	private void TriggeredByLemmyExit(Collider collider)
	{
		if(!lemmyInCollider) return;
		// Mathf.Sign returns 1 for zero. Entering at z -0.4 (sign -1) and leaving at z 0.3 (sign
		// 1) counts as a pass.
		if(Mathf.Sign(this.transform.InverseTransformPoint(Lemmy.Instance.transform.position).z) != locaZPositionSignOnEnter)
		{
			SetConditionStatus(true);
		}
		lemmyInCollider = false;
	}

}
