/*
 * PlayMaker action that reads the auto claw power's duration and rips per second from the
 * LemmyPowers singleton when entered. It stores them as ints and as strings, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Shared
{
	[ActionCategory("ElvaRen")]
	public class GetPowerClawStats: FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmInt storeDuraition;
		[UIHint(UIHint.Variable)]
		public FsmInt storeAttacks;
		[UIHint(UIHint.Variable)]
		public FsmString storeDurationString;
		[UIHint(UIHint.Variable)]
		public FsmString storeAttacksString;

		public override void Reset()
		{
			this.storeDuraition = null;
			this.storeAttacks = null;
			this.storeAttacksString = null;
			this.storeDurationString = null;
		}
		
		public override void OnEnter()
		{
			if (LemmyPowers.Instance != null)
			{
				// The int casts drop fractions, so a 2.5 second duration is stored as 2 and shown
				// as "2".
				storeDuraition.Value = (int)LemmyPowers.Instance.autoClaw.Duration;
				storeAttacks.Value = (int)LemmyPowers.Instance.autoClaw.RipsPerSecond;
				storeDurationString.Value = storeDuraition.Value.ToString();
				storeAttacksString.Value = storeAttacks.Value.ToString();
			}
			else
			{
				// With no LemmyPowers instance, only the two int variables are set to 0.
				storeDuraition.Value = 0;
				storeAttacks.Value = 0;
			}

			Finish();
		}
	}
}
