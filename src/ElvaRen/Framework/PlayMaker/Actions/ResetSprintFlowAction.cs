using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using HutongGames.PlayMaker;

namespace ElvaRen.Framework.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class ResetSprintFlowAction : FsmStateAction
	{
		/// <summary>
		/// Does nothing and never calls Finish, so the state stays in this action.
		/// </summary>
		public override void OnEnter()
		{
		}

		private void OnResetSprintFlowDone(ResetSprintFlowDone message)
		{
		}
	}
}
