/*
 * Sets the condition on every OnTentacleBounce call; the tip argument is not used.
 */
using UnityEngine;

public class OnTentacleBounceCondition : BaseCondition
{
	void OnTentacleBounce(GameObject tip) 
	{
		SetConditionStatus(true);
	}
}
