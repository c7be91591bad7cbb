/*
 * Restarts the current level behind a looping transition. At the transition's midpoint the action
 * subscribes to SprintIsReady and restarts at the current tier. When that message arrives, it
 * exits the transition, unsubscribes and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Framework.PlayMaker.Actions {
	[ActionCategory("ElvaRen")]
	public class TransitionToRestartLevelAction : FsmStateAction
	{
		public override void OnEnter()
		{
			TransitionManagerGlobal.StartTransitionToLoopingMid( OnTransitionMid, null );
		}
		
		private void OnTransitionMid()
		{
			// Registering before RestartLevel means the handler is already in place by the time
			// the restart can report readiness.
			MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LevelMessages.SprintIsReady>(SprintIsReady, Fsm.GameObject);
			Core.RestartLevel( SprintTier.CurrentTier );
		}
		
		private void SprintIsReady( ElvaRen.Messages.Tentacles2Touch.LevelMessages.SprintIsReady message )
		{
			TransitionManagerGlobal.ExitTransitionFromLoopingMid( null );
			
			MessageSystem.UnRegister<ElvaRen.Messages.Tentacles2Touch.LevelMessages.SprintIsReady>(SprintIsReady);
			
			Finish();
		}
	}
}
