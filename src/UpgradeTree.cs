using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A power's upgrade ladder: each level offers two alternative upgrades that share a PairKey.
/// Levels go up in price; within a level the left (Key) upgrade is the one with the lower
/// priority.
/// </summary>
public class UpgradeTree
{
	private readonly List<KeyValuePair<ItemTypeUpgradePair, ItemTypeUpgradePair>> levels;

	public UpgradeTree(IEnumerable<ItemTypeUpgradePair> upgrades)
	{
		levels = upgrades.OrderBy(upgrade => upgrade.Price).ThenBy(upgrade => upgrade.Priority)
			.GroupBy(upgrade => upgrade.PairKey)
			.Select(pair => new KeyValuePair<ItemTypeUpgradePair, ItemTypeUpgradePair>(pair.First(), pair.Last()))
			.ToList();
	}

	public KeyValuePair<ItemTypeUpgradePair, ItemTypeUpgradePair> GetPair(int level)
	{
		return levels[level];
	}

	public ItemTypeUpgradePair GetItem(int level, bool left)
	{
		return left ? levels[level].Key : levels[level].Value;
	}

	/// <summary>
	/// Whether the player owns that side of the level.
	/// </summary>
	public bool HasItem(int level, bool left)
	{
		return IdentityHandler.Vault.Has(GetItem(level, left));
	}
}
