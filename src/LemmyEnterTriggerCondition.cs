/*
 * Sets the condition whenever TriggeredByLemmyEnter is invoked; nothing here clears it.
 */
using UnityEngine;

public class LemmyEnterTriggerCondition : BaseCondition
{

	private void TriggeredByLemmyEnter()
	{
		SetConditionStatus(true);
	}
}
