/*
 * Shop item filter that keeps items whose EyeCount does not exceed the selector's CurrentEyeCount;
 * with 3 current eyes, items needing 0 to 3 pass.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;

[Category("Shop")]
public class EyeCountItemFilter : ItemFilter {

	public override IEnumerable<ItemType> FilterItems(IEnumerable<ItemType> items, ShopItemSelector selector)
	{
		List<ItemType> result = new List<ItemType>();

		foreach (var item in items)
		{
			if(item.EyeCount <= selector.CurrentEyeCount)
			{
				result.Add(item);
			}
		}
		return result;
	}

}
