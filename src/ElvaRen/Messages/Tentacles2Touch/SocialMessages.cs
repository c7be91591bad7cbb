/*
 * Declares the social and cloud messages: connecting to and logging off a SocialAccount,
 * connection results, achievements, leaderboards, and cloud-save fetches and results. Payloads are
 * readonly fields set in the constructors, and the empty structs only signal events.
 * ConnectionFailed carries its own nested FailedReason enum.
 */
using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct SocialMessages
	{
		public struct AchievementWasUnlocked : Message
		{
			public readonly AchievementData Achievement;

			public AchievementWasUnlocked(AchievementData achievement)
			{
				Achievement = achievement;
			}
		}

		public struct AchievementsLoaded : Message
		{
		}

		/// <summary>
		/// AskLogOff and LogOff carry the same SocialAccount payload but are distinct types, so a
		/// receiver of one does not get the other.
		/// </summary>
		public struct AskLogOff : Message
		{
			public readonly SocialAccount Network;

			public AskLogOff(SocialAccount network)
			{
				Network = network;
			}
		}

		public struct CloudSaveBegin : Message
		{
		}

		public struct CloudSaveResult : Message
		{
			public readonly bool Success;

			public CloudSaveResult(bool success)
			{
				Success = success;
			}
		}

		public struct Connect : Message
		{
			public readonly SocialAccount Network;

			public Connect(SocialAccount network)
			{
				Network = network;
			}
		}

		public struct ConnectionFailed : Message
		{
			/// <summary>
			/// Reasons after CancelledByUser are failures worth telling the player about.
			/// </summary>
			public enum FailedReason
			{
				/// <summary>
				/// CancelledByUser has the value 0, so a default ConnectionFailed reports a
				/// cancellation, not a failure.
				/// </summary>
				CancelledByUser,
				Failed
			}

			public readonly SocialAccount Network;
			public readonly FailedReason Reason;

			public ConnectionFailed(SocialAccount network, FailedReason reason)
			{
				Network = network;
				Reason = reason;
			}
		}

		public struct ConnectionSucceeded : Message
		{
			public readonly Person Me;

			public ConnectionSucceeded(Person me)
			{
				Me = me;
			}
		}

		public struct Disconnected : Message
		{
		}

		public struct FetchCloudSaveDone : Message
		{
			public readonly bool WasSaveMerged;

			public FetchCloudSaveDone(bool wasSaveMerged)
			{
				WasSaveMerged = wasSaveMerged;
			}
		}

		public struct FetchCloudSaveFlowComplete : Message
		{
		}

		public struct FetchCloudsave : Message
		{
		}

		public struct LoadLeaderboard : Message
		{
			/// <summary>
			/// Campaign, Story and Normal share one value, so these three cannot be told apart in
			/// this message.
			/// </summary>
			public readonly GameMode GameMode;

			public LoadLeaderboard(GameMode gameMode)
			{
				GameMode = gameMode;
			}
		}

		public struct LogOff : Message
		{
			public readonly SocialAccount Network;

			public LogOff(SocialAccount network)
			{
				Network = network;
			}
		}

		public struct OnReloadAchievements : Message
		{
		}

		public struct ReceivedLeaderboard : Message
		{
			/// <summary>
			/// Rows holds the array reference as passed; readonly fixes the reference, not the
			/// elements.
			/// </summary>
			public readonly LeaderboardRow[] Rows;
			public readonly GameMode GameMode;

			public ReceivedLeaderboard(LeaderboardRow[] rows, GameMode gameMode)
			{
				Rows = rows;
				GameMode = gameMode;
			}
		}

		public struct ShowXboxLiveGames : Message
		{
		}
	}
}
