/*
 * Base asset for a yes-or-no check on whether a shop rule set may be used for a selector.
 */
using ElvaRen.Framework;
using UnityEngine;

[Category("Shop")]
public abstract class RuleSetFilter : ScriptableObject {
    public abstract bool CanUseRuleSet(ShopItemSelector selector);
}
