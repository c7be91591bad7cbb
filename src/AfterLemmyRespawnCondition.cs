/*
 * Re-evaluates this condition each time a LemmySpawned message arrives, and sets it true only when
 * the checkpoint list is empty.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Framework;

public class AfterLemmyRespawnCondition : BaseCondition {

	public System.Collections.Generic.List<CheckPoint> checkPoints;

	protected override void Start () {
		MessageSystem.Register<LemmySpawned>(LemmySpawned, this.gameObject);
	}

	protected override void OnDestroy()
	{
		MessageSystem.UnRegister<LemmySpawned>(LemmySpawned);
		base.OnDestroy();
	}

	void LemmySpawned(LemmySpawned message)
	{
		// The status is cleared first, so a respawn while checkpoints are listed leaves the
		// condition false.
		Reset();
		if (checkPoints.Count == 0)
		{
			SetConditionStatus(true);
		}
	}
}
