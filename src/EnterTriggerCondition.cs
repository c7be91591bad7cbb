/*
 * Sets the condition when a collider enters this trigger and its own GameObject is in
 * triggerObjects.
 */
using UnityEngine;

public class EnterTriggerCondition : BaseCondition 
{
	public System.Collections.Generic.List<GameObject> triggerObjects;

	void OnTriggerEnter(Collider collider) 
	{
		if (triggerObjects.Contains(collider.gameObject))
		{
			SetConditionStatus(true);
		}
	}
}
