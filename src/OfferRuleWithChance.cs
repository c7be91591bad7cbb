/// <summary>
/// An entry of a ShopOfferRuleSet's rule list.
/// </summary>
[System.Serializable]
public class OfferRuleWithChance
{
}
