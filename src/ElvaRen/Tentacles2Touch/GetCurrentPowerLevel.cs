/*
 * PlayMaker action that works out how far a power's upgrade tree is unlocked. It uses the
 * PowerResource's PowerKey to pick the tree, then tests each level's two items against the
 * identity vault by their BrainCloudKey.
 */
using ElvaRen.Framework;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class GetCurrentPowerLevel : FsmStateAction
	{
		[RequiredField]
		public FsmObject PowerResource;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmInt storePowerLevel;
		
		public override void Reset()
		{
			this.PowerResource = null;
			this.storePowerLevel = null;
		}

		public override void OnEnter()
		{
			ItemTypePowerResource powerResource = this.PowerResource.Value as ItemTypePowerResource;
			UpgradeTree upgradeTree = ItemLibrary.Instance.upgradeTrees[powerResource.PowerKey];

			// The value starts at -1, so a power with neither level 0 item owned reports -1.
			this.storePowerLevel.Value = -1;
			// The loop walks levels 0 to 4 and stops at the first level where neither item is
			// owned. With levels 0 and 1 owned and level 2 missing, the result is 1 even if level
			// 3 is owned.
			for (int i = 0; i < 5; i ++ )
			{
				var pair = upgradeTree.GetPair(i);
				var upgradeBase = pair.Key;
				var upgradeAdvanced = pair.Value;

				bool isBaseUnlocked = IdentityHandler.Vault.Has(upgradeBase.BrainCloudKey);
				bool isAdvUnlocked = IdentityHandler.Vault.Has(upgradeAdvanced.BrainCloudKey);

				if(isBaseUnlocked || isAdvUnlocked)
				{
					this.storePowerLevel.Value = i;
				}
				else
				{
					Finish();
					return;
				}
			}

			Finish();
		}

	}
}
