/*
 * Sets the condition when a LevelPreloadDone message arrives. The subscription is made in Start
 * and removed in OnDestroy.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;

public class LevelPreloadDoneCondition : BaseCondition
{
	protected override void Start()
	{
		MessageSystem.Register<LevelPreloadDone>(LevelPreloadDone,gameObject);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		MessageSystem.UnRegister<LevelPreloadDone>(LevelPreloadDone);
	}
	
	private void LevelPreloadDone(LevelPreloadDone message)
	{
		SetConditionStatus(true);
	}
}
