/*
 * Polls the required DifficultyGroup on this object each update and sets the condition once
 * IsDefeated reports true.
 */
using UnityEngine;

[RequireComponent(typeof(DifficultyGroup))]
public class DifficultyGroupDefeatedCondition : BaseCondition 
{
	private DifficultyGroup difGroup;
	
	protected override void Start()
	{
		base.Start();
		difGroup = GetComponent<DifficultyGroup>();
	}
	
	protected override void UpdateCondition (float deltaTime)
	{
		if (difGroup.IsDefeated()) 
		{
			
			SetConditionStatus (true);
		}
	}
}
