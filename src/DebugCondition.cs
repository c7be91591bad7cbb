/*
 * Sets the condition once each time status is ticked, then clears status.
 */
using UnityEngine;

public class DebugCondition : BaseCondition
{
	public bool status;
	
	protected override void UpdateCondition (float deltaTime)
	{
		if (status) 
		{
			SetConditionStatus (true);
			status = false;
		}
	}
}
