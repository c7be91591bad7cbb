namespace Assets.Code.Framework.Social
{
	/// <summary>
	/// The social networks a player can sign in with.
	/// </summary>
	public enum SocialAccount
	{
		Facebook,
		GameCenter,
		GooglePlayGames,
		XBoxLive,
		None,
	}
}
