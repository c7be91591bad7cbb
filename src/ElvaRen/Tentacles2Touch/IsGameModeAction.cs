/*
 * PlayMaker action that compares a chosen GameMode value with the session's current game mode. It
 * writes the result to outResult and sends TrueEvent or FalseEvent.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class IsGameModeAction : FsmStateAction
	{

		[ObjectType(typeof(GameMode))]
		public FsmEnum GameMode;
		public FsmEvent TrueEvent;
		public FsmEvent FalseEvent;

		[UIHint(UIHint.Variable)]
		public FsmBool outResult;

		public override void Reset()
		{
			this.GameMode = null;
			this.TrueEvent = null;
			this.FalseEvent = null;
			this.outResult = null;
		}
		
		public override void OnEnter()
		{
			// FsmEnum holds its value as a System.Enum, so it is cast back to GameMode before the
			// comparison.
			if ((GameMode)this.GameMode.Value == SessionHandler.Instance.GameMode)
			{
				this.outResult.Value = true;
				Fsm.Event(this.TrueEvent);
			}
			else
			{
				this.outResult.Value = false;
				Fsm.Event(this.FalseEvent);
			}

			Finish();
		}
	}
}
