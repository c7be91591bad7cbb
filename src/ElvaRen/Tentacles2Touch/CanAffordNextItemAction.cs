/*
 * Asks the item library for the next affordable item in the chosen category and branches on the
 * result. A found item is written to outItemType and ItemAffordable fires; otherwise
 * ItemNotAffordable fires.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("GameGUI")]
	public class CanAffordNextItemAction : FsmStateAction
	{
		public ItemCategory ItemCategory;
		
		[ObjectType(typeof(ItemType))]
		public FsmObject outItemType;
		
		public FsmEvent ItemAffordable;
		public FsmEvent ItemNotAffordable;
		
		public override void Reset()
		{
			ItemAffordable = null;
			ItemNotAffordable = null;
		}
		
		public override void OnEnter()
		{
			ItemType searchItem = MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.NextAffordableItemInCategory(ItemCategory);
			if (searchItem != null)
			{
				outItemType.Value = searchItem;
				Fsm.Event(ItemAffordable);
			}
			else
			{
				// When nothing is affordable, outItemType keeps whatever value it held before.
				Fsm.Event(ItemNotAffordable);
			}
			Finish();
		}
	}
}
