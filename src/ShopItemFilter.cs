using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;

/// <summary>
/// The item filter asset a ShopOfferRuleSet names: the set may be used while every rule set
/// filter allows it, and its offers are made from the items that pass every item filter.
/// </summary>
[Category("Shop")]
public class ShopItemFilter : ScriptableObject
{
	public RuleSetFilter[] ruleSetFilters = new RuleSetFilter[0];
	public ItemFilter[] itemFilters = new ItemFilter[0];

	public bool CanUseRuleSet(ShopItemSelector selector)
	{
		foreach (RuleSetFilter filter in ruleSetFilters)
		{
			if (!filter.CanUseRuleSet(selector))
			{
				return false;
			}
		}
		return true;
	}

	public IEnumerable<ItemType> FilterItems(IEnumerable<ItemType> items, ShopItemSelector selector)
	{
		foreach (ItemFilter filter in itemFilters)
		{
			items = filter.FilterItems(items, selector);
		}
		return items;
	}
}
