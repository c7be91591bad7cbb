/*
 * PlayMaker action that fetches one item from a power's upgrade tree, chosen by level and side,
 * and stores it in storePower. The tree is found through the PowerResource's PowerKey.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class GetPowerLevel : FsmStateAction
	{
		[RequiredField]
		[ObjectType(typeof(ItemTypePowerResource))]
		public FsmObject PowerResource;
		[RequiredField]
		public FsmInt PowerLevel;
		[RequiredField]
		public FsmBool SelectRight;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmObject storePower;
		
		public override void Reset()
		{
			this.PowerResource = null;
			this.PowerLevel = null;
			this.storePower = null;
			this.SelectRight = null;
		}
		
		public override void OnEnter()
		{
			ItemTypePowerResource powerResource = this.PowerResource.Value as ItemTypePowerResource;
			UpgradeTree upgradeTree = ItemLibrary.Instance.upgradeTrees[powerResource.PowerKey];

			// SelectRight is negated before it is passed. So true asks GetItem for the false slot
			// at PowerLevel, and false asks for the true slot.
			this.storePower.Value = upgradeTree.GetItem(this.PowerLevel.Value, ! this.SelectRight.Value );

			Finish();
		}
	}
}
