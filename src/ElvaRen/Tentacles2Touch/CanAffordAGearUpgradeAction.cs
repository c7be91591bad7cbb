/*
 * PlayMaker action that asks the item library for the most expensive available gear the player can
 * afford. If there is one, it stores that gear in ItemType and sends Gear; otherwise it sends
 * None.
 */
using ElvaRen.Framework;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class CanAffordAGearUpgradeAction : FsmStateAction
	{
		public FsmEvent Gear;
		public FsmEvent None;

		[ObjectType(typeof(ItemType))]
		public FsmObject ItemType;

		public override void Reset()
		{
			this.Gear = null;
			this.None = null;
		}
		
		public override void OnEnter()
		{
			ItemTypeGear gear = ItemLibrary.Instance.GetMostExpensiveAvailableGearYouCanAfford();

			if (gear)
			{
				this.ItemType.Value = gear;
				Fsm.Event(this.Gear);
				Finish();	
			}
			else
			{
				// On this branch, ItemType keeps whatever value it held before.
				Fsm.Event (this.None);
				Finish();
			}
		}
	}
}
