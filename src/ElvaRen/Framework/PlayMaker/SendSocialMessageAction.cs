/*
 * Turns five designer flags into social messages sent on state entry. These are connect and
 * log-off requests for the configured network account, a leaderboard load for the session's
 * current game mode, a ShowXboxLiveGames message and a cloud save fetch. Each true flag sends its
 * message independently with no target object, and the action finishes at once.
 */
using Assets.Code.Framework.Social;
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;

namespace ElvaRen.Framework.PlayMaker
{
	[ActionCategory("ElvaRen")]
	public class SendSocialMessageAction : FsmStateAction
	{
		public FsmBool SendConnectToFacebook;
		public FsmBool SendLoadLeaderboard;
		public FsmBool SendAskLogoutOfFacebook;
		public FsmBool SendOpenXBOXGames;
		public FsmBool SendFetchCloudSave;
		/// <summary>
		/// Only the connect and log-off messages use Network, and Reset leaves it unchanged.
		/// </summary>
		public SocialAccount Network;

		public override void Reset()
		{
			SendConnectToFacebook = null;
			SendLoadLeaderboard = null;
			SendAskLogoutOfFacebook = null;
			SendOpenXBOXGames = null;
			SendFetchCloudSave = null;
		}

		public override void OnEnter()
		{
			if(SendConnectToFacebook.Value)
			{
				MessageSystem.Send(new Connect(Network), null);
			}
			if(SendLoadLeaderboard.Value)
			{
				MessageSystem.Send(new LoadLeaderboard(MonoSingleton<SessionHandler>.Instance.GameMode), null);
			}
			if(SendAskLogoutOfFacebook.Value)
			{
				MessageSystem.Send(new AskLogOff(Network), null);
			}
			if(SendOpenXBOXGames.Value)
			{
				MessageSystem.Send(new ShowXboxLiveGames(), null);
			}
			if(SendFetchCloudSave.Value)
			{
				MessageSystem.Send(new FetchCloudsave(), null);
			}

			Finish();
		}
	}
}
