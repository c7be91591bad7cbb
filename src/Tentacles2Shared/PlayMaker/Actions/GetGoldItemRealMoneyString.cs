/*
 * Logs the selected item's keys. If the item supports in-app purchase, it writes the formatted
 * store price to outPrice, using a dash when that price is null or empty; otherwise it logs an
 * error.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace Tentacles2Shared.PlayMaker.Actions
{
	[ActionCategory("GameGUI")]
	public class GetGoldItemRealMoneyString : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmString outPrice;

		[ObjectType(typeof(ItemType))]
		[UIHint(UIHint.Variable)]
		public FsmObject ItemType;

		public override void Reset()
		{
			outPrice = null;
			ItemType = null;
		}

		public override void OnEnter()
		{
			UnityEngine.Debug.Log("ItemTypeInMenu: " + ((ItemType)ItemType.Value).BrainCloudKey + " - " + ((ItemType)ItemType.Value).Key);
			var item = ItemType.Value as IInAppPurchasable;
			if(item != null)
			{
				// For example, an unset store price shows "-" instead of blank text.
				outPrice.Value = string.IsNullOrEmpty(item.InAppData.FormattedPrice) ? "-" : item.InAppData.FormattedPrice;
			}
			else
			{
				LogError("Gold Item was null or wrong type");
			}
			
			Finish();
		}
	}
}
