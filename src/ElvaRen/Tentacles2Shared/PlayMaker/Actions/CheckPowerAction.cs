/*
 * PlayMaker action that tests one power's upgrade tree and sends trueEvent or falseEvent. OnEnter
 * maps the integer powerType to an item category. CheckUpgrade then looks up that category's tree
 * in the item library and applies checkType to powerLevel.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class CheckPowerAction : FsmStateAction
	{
		public FsmInt powerType;
		public CheckType checkType;
		public FsmInt powerLevel;		
		public FsmEvent trueEvent;
		public FsmEvent falseEvent;
		
		public enum PowerType
		{
			Claw,
			Bomb,
			Shield
		}
		
		public enum PowerLevel
		{
			Level1,
			Level2,
			Level3,
			Level4,
			Level5
		}
		
		public enum CheckType
		{
			Unlocked,
			Upgraded,
			UpgradedTop,
			UpgradedBottom
		}
		
		public override void Reset()
		{
			this.powerType = null;
			this.powerLevel = null;
			this.checkType = CheckType.Unlocked;
			this.trueEvent = null;
			this.falseEvent = null;
		}

		public override void OnEnter()
		{
			// If any of these four fields is null, no event is sent and the action just finishes.
			if (powerType != null && powerLevel != null && trueEvent != null && falseEvent != null)
			{
				FsmEvent result = falseEvent;
				// The int is cast straight to PowerType, so 0 is Claw, 1 is Bomb and 2 is Shield.
				// Any other value matches no case and sends falseEvent.
				switch ((PowerType)powerType.Value) {
				case PowerType.Claw:
					if (CheckUpgrade(ItemCategory.BezerkUpgrade))
						result = trueEvent;
					break;
				case PowerType.Bomb:
					if (CheckUpgrade(ItemCategory.BombUpgrade))
						result = trueEvent;
					break;
				case PowerType.Shield:
					if (CheckUpgrade(ItemCategory.ShieldUpgrade))
						result = trueEvent;
					break;
				}
				Fsm.Event(result);
			}
			Finish();
		}
		
		bool CheckUpgrade(ItemCategory category)
		{
			// A category with no tree fails every check type.
			if (ItemLibrary.Instance.upgradeTrees.ContainsKey(category) == false) return false;
			UpgradeTree tree = ItemLibrary.Instance.upgradeTrees[category];
			int level = powerLevel.Value;
			if (checkType == CheckType.Unlocked)
			{
				// Level 0 always counts as unlocked. Level n counts once either item at level n -
				// 1 is in the tree, so level 2 needs one of the level 1 items.
				if (powerLevel.Value == 0 || tree.HasItem(level - 1, false) || tree.HasItem(level - 1, true))
				return true;	
			}
			else if (checkType == CheckType.Upgraded)
			{
				if (tree.HasItem(level, false))
					return true;
				if (tree.HasItem(level, true))
					return true;
			}
			else if (checkType == CheckType.UpgradedBottom)
			{
				// UpgradedBottom checks only the false slot at the given level, UpgradedTop only
				// the true slot, and Upgraded accepts either one.
				if (tree.HasItem(level, false))
					return true;
			}
			else if (checkType == CheckType.UpgradedTop)
			{
				if (tree.HasItem(level, true))
					return true;
			}
			
			return false;
		}
	}
}
