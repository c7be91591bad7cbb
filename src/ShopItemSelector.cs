/// <summary>
/// The state a pit stop's offers are chosen for; filters and rules read it.
/// </summary>
public class ShopItemSelector
{
	/// <summary>
	/// Eyes ripped in the current run.
	/// </summary>
	public int CurrentEyeCount
	{
		get
		{
			return SessionHandler.GameSession.RippedEyes;
		}
	}
}
