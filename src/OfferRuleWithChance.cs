/// <summary>
/// An entry of a ShopOfferRuleSet's rule list: the rule makes an offer with this chance, 0 to 1.
/// </summary>
[System.Serializable]
public class OfferRuleWithChance
{
	public OfferRule rule;
	public float chance = 1f;
}
