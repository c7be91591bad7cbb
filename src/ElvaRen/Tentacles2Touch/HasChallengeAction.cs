/*
 * PlayMaker action that sends True when ChallengeHandler has a current global challenge and False
 * when that challenge is null, then finishes right away.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class HasChallengeAction : FsmStateAction
	{
		public FsmEvent True;
		public FsmEvent False;
		
		public override void Reset()
		{
			this.True = null;
			this.False = null;
		}
		
		public override void OnEnter()
		{
			BaseChallenge challenge = ChallengeHandler.CurrentGlobalChallenge;

			Fsm.Event(challenge != null ? True : False);
			Finish();	
		}
	}
}
