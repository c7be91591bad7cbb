using ElvaRen.Framework;
using UnityEngine;

/// <summary>
/// The item filter asset a ShopOfferRuleSet names.
/// </summary>
[Category("Shop")]
public class ShopItemFilter : ScriptableObject
{
}
