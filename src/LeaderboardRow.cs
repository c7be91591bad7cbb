using Assets.Code.Framework.Social;

/// <summary>
/// One player's entry on a leaderboard.
/// </summary>
public class LeaderboardRow
{
	public Person Person;
	public int Position;
	public long Score;
}
