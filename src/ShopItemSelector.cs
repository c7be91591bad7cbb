using System.Collections.Generic;
using System.Linq;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

/// <summary>
/// The state a pit stop's offers are chosen for; filters and rules read it.
/// </summary>
public class ShopItemSelector
{
	/// <summary>
	/// Eyes ripped in the current run.
	/// </summary>
	public int CurrentEyeCount
	{
		get
		{
			return SessionHandler.GameSession.RippedEyes;
		}
	}

	/// <summary>
	/// The offers of every rule set whose filter allows it: each of its rules, by its chance, makes
	/// one offer from the items that pass the set's filter and are not offered yet (a rule used
	/// once per selection at most once). The first of the rule's options that its chance picks
	/// takes a share between the option's two values off the offer's price.
	/// </summary>
	public ItemType[] CreateSelection(IEnumerable<ShopOfferRuleSet> ruleSets, IEnumerable<ItemType> items)
	{
		List<ItemType> offers = new List<ItemType>();
		List<OfferRule> used = new List<OfferRule>();
		foreach (ShopOfferRuleSet ruleSet in ruleSets.Where(set => set.Filter.CanUseRuleSet(this)))
		{
			List<ItemType> pool = ruleSet.Filter.FilterItems(items, this).ToList();
			foreach (OfferRuleWithChance entry in ruleSet.Rules)
			{
				OfferRule rule = entry.rule;
				if (!IsPicked(entry.chance) || (rule.OnlyUseRuleOncePerSelection && used.Contains(rule)))
				{
					continue;
				}
				rule.SetOptions(this);
				ItemType offer = rule.CreateItem(pool.Except(offers));
				if (offer == null)
				{
					continue;
				}
				used.Add(rule);
				RuleOption discount = rule.Options.FirstOrDefault(option => IsPicked(option.Chance));
				if (discount != null)
				{
					offer = offer.CreateDiscoutItem(Random.Range(discount.Value1, discount.Value2));
				}
				offers.Add(offer);
			}
		}
		return offers.ToArray();
	}

	/// <summary>
	/// A chance of 0 is never picked and one of 1 always.
	/// </summary>
	private static bool IsPicked(float chance)
	{
		return chance >= Random.Range(0.001f, 1f);
	}
}
