using System;
using ElvaRen.Tentacles2Touch;

/// <summary>
/// An enemy a DifficultyPrefabSpawner may choose, with what it costs of the difficulty budget.
/// </summary>
[Serializable]
public class EnemySpawnEntry
{
	public EnemyType enemy;
	public float difficulty;
	/// <summary>
	/// Index of the first sprint tier the enemy shows up in; the endless tier allows every enemy.
	/// </summary>
	public int firstTier;

	public bool IsAllowedInTier(SprintTier tier)
	{
		return tier.IsEndless || tier.TierIndex >= firstTier;
	}
}
