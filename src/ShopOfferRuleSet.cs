/*
 * Shop asset holding a list of OfferRuleWithChance entries and a ShopItemFilter; code can replace
 * the rule list but can only read the filter.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;
using ElvaRen.Tentacles2Touch;

[Category("Shop")]
public class ShopOfferRuleSet : ScriptableObject {
	[SerializeField]
	private List<OfferRuleWithChance> _rules;

    [SerializeField]
    private ShopItemFilter _itemFilter;

    public List<OfferRuleWithChance> Rules { get { return _rules; } set { _rules = value; } }
    public ShopItemFilter Filter { get { return _itemFilter; } }
}
