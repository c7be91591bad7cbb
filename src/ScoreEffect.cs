/// <summary>
/// Changes the ScoreSettings: coins, VIP bonus, score multiplier and egg rewards.
/// </summary>
public class ScoreEffect : ItemEffect
{
	public bool DoubleCoins;
	public float VIPMultiplier;
	public float ExtraCoinGrabRange;
	public float MultiplierDegenerationFactor;
	public int ScoreMultiplierBonus;
	public int EggRewardChances;
	public int CoinsOnDeath;

	public override void Apply(ItemEffectManager manager)
	{
		ScoreSettings settings = manager.GetSettings<ScoreSettings>();
		// DoubleCoins is OR-ed, not added: once any applied effect sets it, a later effect holding
		// false leaves it true.
		settings.DoubleCoins |= DoubleCoins;
		settings.VIPMultiplier += VIPMultiplier;
		settings.ExtraCoinGrabRange += ExtraCoinGrabRange;
		// ScoreSettings starts this factor at 1, so an effect value of 0.5 raises it to 1.5 rather
		// than replacing it.
		settings.MultiplierDegenerationFactor += MultiplierDegenerationFactor;
		settings.ScoreMultiplierBonus += ScoreMultiplierBonus;
		settings.EggRewardChances += EggRewardChances;
		settings.CoinsOnDeath += CoinsOnDeath;
	}

	public override string GetDefaultEffectValue()
	{
		// DoubleCoins, being a flag, is not passed to FirstValue; only the six numeric fields are.
		return FirstValue(VIPMultiplier, ExtraCoinGrabRange, MultiplierDegenerationFactor, ScoreMultiplierBonus, EggRewardChances, CoinsOnDeath);
	}
}
