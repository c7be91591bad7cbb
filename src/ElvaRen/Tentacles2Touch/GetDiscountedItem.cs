/*
 * Finds the first item on sale this sprint that the vault does not already hold and that has a
 * discount above zero. It exposes that item with its discount as a whole percentage, both as a
 * number and as text. When an item is found, FoundEvent fires. When none is found, the outputs
 * become zero, an empty string and null, and no event fires, so the state needs its own follow-on
 * transition.
 */
using System;
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("GameGUI")]
	public class GetDiscountedItem : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(ItemType))]
		public FsmObject outDiscountedItem;

		[UIHint(UIHint.Variable)]
		public FsmFloat outDiscountAmount;

		[UIHint(UIHint.Variable)]
		public FsmString outDiscountAmountString;

		public FsmEvent FoundEvent;

		public override void Reset()
		{
			outDiscountedItem = null;
			FoundEvent = null;
			outDiscountAmount = null;
			outDiscountAmountString = null;
		}

		public override void OnEnter()
		{
			for(int i = 0; i < MonoRSCSingleton<PitStopFlow, PitStopFlow.Creator>.Instance.ItemsForSaleThisSprint.Length; i++)
			{
				var item = MonoRSCSingleton<PitStopFlow, PitStopFlow.Creator>.Instance.ItemsForSaleThisSprint[i];
				if(item != null && IdentityHandler.Vault.Has(item.BrainCloudKey) == false && item.Discount > 0f)
				{
					// Scaling by 100 and casting to int truncates: a discount of 0.255 becomes
					// 25.5, then 25, shown as "25".
					outDiscountAmount.Value = (float)((int)(item.Discount*100f)); // Hack to get rid of decimals
					outDiscountAmountString.Value = outDiscountAmount.Value.ToString(); // Hack to get rid of decimals

					outDiscountedItem.Value = item;
					Fsm.Event(FoundEvent);
					Finish();
					// Returning here stops at the first match, so later discounted items are not
					// reported.
					return;
				}
			}
			
			outDiscountAmount.Value = 0f;
			outDiscountAmountString.Value = String.Empty;
			
			outDiscountedItem.Value = null;
			Finish();
		}
	}
}
