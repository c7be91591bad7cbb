/// <summary>
/// If activated, resets an array of actions
/// </summary>
public class ResetAction : BaseAction
{
	public BaseAction[] actions;
	
	protected override void DoOnActivate()
	{
		base.DoOnActivate();
		for (var i = 0; i < actions.Length; i++)
		{
			actions[i].Reset();
		}
	}
}
