/*
 * Sets the condition once Lemmy's main-path position reaches this object's path position plus
 * pathPositionOffset. It checks only during InGameplay or StartupFlow.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[RequireComponent(typeof(PositionOnMainPath))]	
public class LemmyPassOnPathCondition:BaseCondition
{
	public PositionOnMainPath posOnPath;
	public float pathPositionOffset = 0;
	private float lemmyDist;
	
	protected override void Start()
	{
		base.Start();
		posOnPath = GetComponent<PositionOnMainPath>();
	}
	
	protected override void UpdateCondition (float deltaTime)
	{
		if (Core.GlobalState != Core.State.InGameplay
		&& Core.GlobalState != Core.State.StartupFlow) return;
		
		// For example, this object at 120 with offset -10 and Lemmy at 112 gives -2, so the
		// condition is set.
		lemmyDist = posOnPath.pathPosition + pathPositionOffset
					- Lemmy.Instance.positionOnMainPath.pathPosition;
		
		if (lemmyDist <= 0) 
		{
			SetConditionStatus(true);
		}
	}
}
