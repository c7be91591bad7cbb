/*
 * Decides whether a power resource's upgrade level is available and reports it both by firing
 * TrueEvent or FalseEvent and in storeResult. Level 0 always counts as unlocked. Higher levels
 * look up the resource's upgrade tree and test whether the item one step below is held.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class IsPowerLevelUnlocked : FsmStateAction
	{
		[RequiredField]
		public FsmObject PowerResource;

		[RequiredField]
		public FsmInt PowerLevel;

		public FsmEvent TrueEvent;
		public FsmEvent FalseEvent;
		
		[UIHint(UIHint.Variable)]
		public FsmBool storeResult;

		public override void Reset()
		{	
			PowerResource = null;
			PowerLevel = null;
			TrueEvent = null;
			FalseEvent = null;
		}

		public override void OnEnter()
		{
			ItemTypePowerResource powerResource = PowerResource.Value as ItemTypePowerResource;
			if(PowerLevel.Value == 0)
			{
				Fsm.Event(TrueEvent);
				storeResult.Value = true;
				Finish();
				return;
			}

			UpgradeTree tree = MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.upgradeTrees[powerResource.PowerKey];

			// Both values of HasItem's flag are tried, and either one returning true unlocks; for
			// example, level 3 checks index 2.
			if(tree.HasItem(PowerLevel.Value - 1, false) == true || tree.HasItem(PowerLevel.Value - 1, true) == true)
			{	
				Fsm.Event(TrueEvent);
				storeResult.Value = true;
				Finish();
				return;
			}

			Fsm.Event(FalseEvent);
			storeResult.Value = false;

			Finish();
		}
	}
}
