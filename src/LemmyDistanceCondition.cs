/*
 * Sets the condition once Lemmy is within distance. The squared comparison avoids a square root,
 * so 50 is checked against 2500.
 */
using UnityEngine;

public class LemmyDistanceCondition : BaseCondition {

	public float distance = 50;

	protected override void UpdateCondition (float deltaTime)
	{
		if ((Lemmy.Instance.transform.position - this.transform.position).sqrMagnitude <= (distance*distance)) 
		{
			SetConditionStatus(true);
		}
	}
}
