/*
 * Sends nothing: entering the state only logs an error saying a session message was attempted,
 * then finishes so the state machine moves on.
 */
using System;
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Framework.PlayMaker.Actions
{

	[ActionCategory("ElvaRen")]
	public class SendSessionMessageAction : FsmStateAction 
	{
		[UIHint(UIHint.Enum)]
		public override void Reset()
		{
		}

		public override void OnEnter()
		{
			UnityEngine.Debug.LogError("Tried to send Session message");

			Finish();
		}
	}

}
