/*
 * PlayMaker action that reads the bomb power's kill and clear ranges from the LemmyPowers
 * singleton when entered. It stores them as int variables and as their string forms, then
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Shared
{
	[ActionCategory("ElvaRen")]
	public class GetPowerBombStats: FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmInt storeKillRange;
		[UIHint(UIHint.Variable)]
		public FsmInt storeClearRange;
		[UIHint(UIHint.Variable)]
		public FsmString storeKillRangeString;
		[UIHint(UIHint.Variable)]
		public FsmString storeClearRangeString;

		public override void Reset()
		{
			this.storeKillRange = null;
			this.storeClearRange = null;
			this.storeKillRangeString = null;
			this.storeClearRangeString = null;
		}
		
		public override void OnEnter()
		{
			if (LemmyPowers.Instance != null)
			{
				// The int cast drops any fraction, so a range of 3.7 is stored as 3.
				storeKillRange.Value = (int)LemmyPowers.Instance.bomb.KillRange;
				storeClearRange.Value = (int)LemmyPowers.Instance.bomb.ClearRange;
				// The strings are built from the int values after the cast, so they always match
				// the ints.
				storeKillRangeString.Value = storeKillRange.Value.ToString();
				storeClearRangeString.Value = storeClearRange.Value.ToString();
			}
			else
			{
				// Without a LemmyPowers instance, the ints become 0 and the strings become empty
				// instead of keeping earlier values.
				storeKillRange.Value = 0;
				storeClearRange.Value = 0;
				storeKillRangeString.Value = string.Empty;
				storeClearRangeString.Value = string.Empty;
			}

			Finish();
		}
	}
}
