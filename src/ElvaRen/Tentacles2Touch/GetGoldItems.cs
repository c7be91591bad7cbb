/*
 * Fills the outGoldItems array in order with the item library's gold items, one per slot, taking
 * as many as the array is long.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("GameGUI")]
	public class GetGoldItems : FsmStateAction
	{
		public FsmObject[] outGoldItems;

		public GetGoldItems()
		{

		}

		public override void OnEnter()
		{
			var goldItemsEnum = MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GoldItems.GetEnumerator();
			for(int i = 0; i<outGoldItems.Length; ++i)
			{
				goldItemsEnum.MoveNext();
				outGoldItems[i].Value = goldItemsEnum.Current;
			}

			Finish();
		}
	}
}
