/*
 * Sets a localized label to a gold item's sales pitch. When the object is null or not a gold item,
 * an error is logged and the label is left as it is.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace Tentacles2Shared.PlayMaker.Actions
{
	[ActionCategory("ElvaRen")]
	public class SetGoldItemSalesPitch : FsmStateAction
	{
		[ObjectType(typeof(UILocalizeLabel))]
		public FsmObject LocalizeLabel;

		[UIHint(UIHint.Variable)]
		[ObjectType(typeof(ItemType))]
		public FsmObject ItemType;

		public override void Reset()
		{
			ItemType = null;
		}

		public override void OnEnter()
		{
			ItemTypeGold itemType = ItemType.Value as ItemTypeGold;
			if(itemType != null)
			{
				(LocalizeLabel.Value as UILocalizeLabel).SetLocalizedString(itemType.SalesPitch);
			}
			else
			{
				LogError("Gold Item was null or wrong type");
			}

			Finish();
		}
	}
}
