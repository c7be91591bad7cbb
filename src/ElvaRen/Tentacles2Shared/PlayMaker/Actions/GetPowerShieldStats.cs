/*
 * PlayMaker action that stores the shield power's duration and hit count from the LemmyPowers
 * singleton when entered. It writes them as ints and as text, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class GetPowerShieldStats: FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmInt storeDuraition;
		[UIHint(UIHint.Variable)]
		public FsmInt storeHits;
		[UIHint(UIHint.Variable)]
		public FsmString storeDurationText;
		[UIHint(UIHint.Variable)]
		public FsmString storeHitsText;

		public override void Reset()
		{
			this.storeDuraition = null;
			this.storeHits = null;
			this.storeDurationText = null;
			this.storeHitsText = null;
		}
		
		public override void OnEnter()
		{
			if (LemmyPowers.Instance != null)
			{
				// Duration is cast to int, which drops any fraction. Hits is assigned directly
				// without a cast.
				storeDuraition.Value = (int)LemmyPowers.Instance.shield.Duration;
				storeHits.Value = LemmyPowers.Instance.shield.Hits;
				storeDurationText.Value = storeDuraition.Value.ToString();
				storeHitsText.Value = storeHits.Value.ToString();
			}
			else
			{
				// Without a LemmyPowers instance, only the int variables are set to 0 and the text
				// variables are not written.
				storeDuraition.Value = 0;
				storeHits.Value = 0;
			}

			Finish();
		}
	}
}
