/*
 * A PlayMaker action that broadcasts a StartSprintFlow message with no target and finishes as soon
 * as its state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;

namespace ElvaRen.Framework.PlayMaker.Actions {
	[ActionCategory("ElvaRen")]
	public class StartSprintFlowAction : FsmStateAction
	{
		public override void OnEnter()
		{			
			MessageSystem.Send<StartSprintFlow>(new StartSprintFlow(), null);
			Finish();
		}
	}
}
