// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi). It answers as a device with no
// Google account signed in: authentication reports failure and server auth code requests answer
// SignInRequired with no code, each through the callback given.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
		SuccessCached = -1,
		Success = 0,
		SignInRequired = 4,
	}

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			callback(false);
		}

		public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
		{
			callback(CommonStatusCodes.SignInRequired, null);
		}
	}

	public class PlayGamesAchievement : IAchievement
	{
		public string mUnlockedImageUrl;
		public string id { get; set; }
		public bool completed { get; set; }
		public DateTime lastReportedDate { get; set; }
	}
}
