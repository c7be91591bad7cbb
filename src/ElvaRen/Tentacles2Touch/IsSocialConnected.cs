/*
 * PlayMaker action that checks IdentityHandler's connection state. It sends TrueEvent when
 * connected and FalseEvent otherwise, and stores the same boolean in storeResult.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class IsSocialConnected : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmBool storeResult;

		public FsmEvent TrueEvent;
		public FsmEvent FalseEvent;

		public override void OnEnter()
		{
			if (IdentityHandler.Instance.IsConnected)
			{
				Fsm.Event(TrueEvent);
				storeResult.Value = true;
			}
			else
			{
				Fsm.Event(FalseEvent);
				storeResult.Value = false;
			}

			Finish();
		}
	}
}
