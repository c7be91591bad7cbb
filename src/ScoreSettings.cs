using System;

/// <summary>
/// Coin and score rules, as owned and temporary items adjust them.
/// </summary>
[Serializable]
public class ScoreSettings
{
	public bool DoubleCoins;
	/// <summary>
	/// Extra share of coins for VIP players, e.g. 0.5 is shown as "+50%"; 0 means no VIP.
	/// </summary>
	public float VIPMultiplier;
	public float ExtraCoinGrabRange;
	public float MultiplierDegenerationFactor = 1f;
	public int ScoreMultiplierBonus;
	public int EggRewardChances = 1;
	public int CoinsOnDeath;
}
