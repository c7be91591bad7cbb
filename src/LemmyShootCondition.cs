/*
 * Subscribes to OnLemmyShoot messages through MessageSystem, tied to this GameObject, and sets the
 * condition on each one. The handler is unregistered on destroy.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch ;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages ;

public class LemmyShootCondition : BaseCondition
{

	protected override void Start()
	{
		MessageSystem.Register<OnLemmyShoot>(OnLemmyShoot, this.gameObject);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		MessageSystem.UnRegister<OnLemmyShoot>(OnLemmyShoot);
	}
	
	private void OnLemmyShoot(OnLemmyShoot message)
	{
		SetConditionStatus(true);
	}
}
