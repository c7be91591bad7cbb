/*
 * Rule set filter that allows a rule set only when the current sprint tier number is in
 * _allowedTiers, ignoring the selector; with tiers 1 and 2 listed, tier 3 is refused.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;
using System;
using ElvaRen.Tentacles2Touch;

public class TierFilter : RuleSetFilter {

    [SerializeField]
    private List<int> _allowedTiers;
	
    public override bool CanUseRuleSet(ShopItemSelector selector)
    {
        return _allowedTiers.Contains(SprintTier.CurrentTier.TierNumber);
    }
}
