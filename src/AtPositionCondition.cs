using UnityEngine;

public class AtPositionCondition : BaseCondition {
	
	public Transform trackedObject;
	public Vector3 targetPosition;
	public bool useLocalPosition = true;
	public float errorMargin = 0.5f;
	
	protected override void UpdateCondition (float deltaTime) {
		
		// useLocalPosition selects localPosition or world position. Squared margins avoid a
		// square root, e.g. margin 0.5 compares against 0.25.
		if(((useLocalPosition ? trackedObject.localPosition : trackedObject.position) - targetPosition).sqrMagnitude < errorMargin.Squared())
		{
			SetConditionStatus(true);
		}
		
	}

}
