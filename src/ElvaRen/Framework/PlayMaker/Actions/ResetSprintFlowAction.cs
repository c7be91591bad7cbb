using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using HutongGames.PlayMaker;

namespace ElvaRen.Framework.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class ResetSprintFlowAction : FsmStateAction
	{
		/// <summary>
		/// The state stays in this action until the sprint flow has been reset.
		/// </summary>
		public override void OnEnter()
		{
			MessageSystem.Register<ResetSprintFlowDone>(OnResetSprintFlowDone, Fsm.GameObject);
		}

		private void OnResetSprintFlowDone(ResetSprintFlowDone message)
		{
			MessageSystem.UnRegister<ResetSprintFlowDone>(OnResetSprintFlowDone);
			Finish();
		}
	}
}
