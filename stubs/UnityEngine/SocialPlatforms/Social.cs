// Stand-in for the engine's social platform API (UnityEngine.Social, UnityEngine.SocialPlatforms). It answers
// as a device with no game-service account: the local user is not authenticated and has no name.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IAchievementDescription
	{
		string title { get; }
		int points { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string userName { get { return ""; } }
			public string id { get { return "0"; } }
			public bool authenticated { get { return false; } }
		}

		public static ILocalUser localUser { get; } = new LocalUser();
	}
}
