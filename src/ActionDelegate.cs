/// <summary>
/// Delegate for easy stupid Playmaker rulez.
/// </summary>
public class ActionDelegate : BaseAction
{
	public System.Action onReset;
	
	protected override void DoOnReset()
	{
		base.DoOnReset();
		if (onReset != null) onReset();
	}
}
