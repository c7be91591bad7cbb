/*
 * Records an item as bought this sprint in the pit stop flow. For a temporary item, all earlier
 * temporary entries are first removed from the sprint's bought list. A null or wrong-typed item
 * logs an error instead.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	[ActionCategory("ElvaRen")]
	public class SetItemBeenBoughtAction : FsmStateAction
	{
		[ObjectType(typeof(ItemType))]
		[RequiredField]
		public FsmObject ItemType;

		public override void Reset()
		{
			ItemType = null;
		}

		public override void OnEnter()
		{
			ItemType itemType = ItemType.Value as ItemType;
			if(itemType != null)
			{
				if(itemType.IsCategory(ItemCategory.Temporary))
				{
					//Remove old temporary item bought this sprint
					System.Collections.Generic.List<ItemType> itemsBought = MonoRSCSingleton<PitStopFlow, PitStopFlow.Creator>.Instance.ItemsBoughtThisSprint;
					for(int i = 0; i < itemsBought.Count; ++i)
					{
						if(itemsBought[i].IsCategory(ItemCategory.Temporary))
						{
							itemsBought.RemoveAt(i);
							// Stepping back after RemoveAt re-checks the entry that slid into
							// index i; for example, temporaries at indexes 0 and 1 are both
							// removed.
							i--;
						}
					}
				}
				MonoRSCSingleton<PitStopFlow, PitStopFlow.Creator>.Instance.AddNewItem(itemType);
			}
			else
			{
				LogError("Item not set or wrong type");
			}
			
			Finish();
		}
	}
}
