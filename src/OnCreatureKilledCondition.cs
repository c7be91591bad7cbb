/*
 * Sets the condition whenever OnEnemyDeath is invoked; nothing here clears it.
 */
using UnityEngine;

public class OnCreatureKilledCondition : BaseCondition {

	void OnEnemyDeath()
	{
		SetConditionStatus(true);
	}
}
