/*
 * Works without a game-state check. Once Lemmy reaches this path position plus offset, a latch
 * starts a timer, and the condition is set after activationDelay seconds.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[RequireComponent(typeof(PositionOnMainPath))]	
public class LemmyPassOnPathConditionDelayed : BaseCondition
{
	public PositionOnMainPath posOnPath;
	public float pathPositionOffset = 0f;
	public float activationDelay = 0f;
	private float lemmyDist;
	bool hasTriggered = false;
	float timeAfterTrigger;
	
	protected override void Start()
	{
		base.Start();
		posOnPath = GetComponent<PositionOnMainPath>();
	}

	protected override void UpdateCondition (float deltaTime)
	{
		lemmyDist = posOnPath.pathPosition + pathPositionOffset - Lemmy.Instance.positionOnMainPath.pathPosition;

		if (lemmyDist <= 0 && !hasTriggered)
		{
			hasTriggered = true;
		}

		if (hasTriggered)
		{
			timeAfterTrigger += deltaTime;

			// With a delay of 1.5 and 0.5 s updates, the condition is set on the third update,
			// counting the one where Lemmy passes.
			if (timeAfterTrigger >= activationDelay)
			{
				SetConditionStatus(true);
			}
		}
	}
}
