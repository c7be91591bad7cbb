using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using UnityEngine;

/// <summary>
/// The catalogue of every item asset under Resources/Items, keyed by BrainCloudKey, with the
/// lists and category queries the shop, the powers and the menus ask for.
/// </summary>
public class ItemLibrary : MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>
{
	public struct Creator : SingletonCreator
	{
		string SingletonCreator.ResourcePath { get { return "Core/RSC_ItemLibrary"; } }
	}

	public ItemTypePowerResource bombResource;
	public ItemTypePowerResource shieldResource;
	public ItemTypePowerResource bezerkResource;
	public ItemTypeReviveToken ReviveToken;

	public ItemList Eggs = new ItemList { MatchingCategories = ItemCategory.Egg, Sort = ItemList.SortType.SortByPriority };
	public ItemList Hammers = new ItemList { MatchingCategories = ItemCategory.Hammer, Sort = ItemList.SortType.SortByPriority };
	public ItemList GoldItems = new ItemList { MatchingCategories = ItemCategory.Gold, Sort = ItemList.SortType.SortByPrice };

	/// <summary>
	/// One tree per power, keyed by the power's upgrade category (ItemTypePowerResource.PowerKey).
	/// </summary>
	public Dictionary<ItemCategory, UpgradeTree> upgradeTrees = new Dictionary<ItemCategory, UpgradeTree>();

	private readonly Dictionary<string, ItemType> items = new Dictionary<string, ItemType>();

	protected override void Awake()
	{
		base.Awake();
		foreach (ItemType item in Resources.LoadAll("Items", typeof(ItemType)))
		{
			items[item.BrainCloudKey] = item;
			Eggs.AddIfMatch(item);
			Hammers.AddIfMatch(item);
			GoldItems.AddIfMatch(item);
			if (item is ItemTypeReviveToken)
			{
				ReviveToken = (ItemTypeReviveToken)item;
			}
			ItemTypePowerResource power = item as ItemTypePowerResource;
			if (power != null)
			{
				if (power.PowerKey == ItemCategory.BombUpgrade)
					bombResource = power;
				else if (power.PowerKey == ItemCategory.ShieldUpgrade)
					shieldResource = power;
				else if (power.PowerKey == ItemCategory.BezerkUpgrade)
					bezerkResource = power;
			}
		}
		foreach (var upgrades in items.Values.OfType<ItemTypeUpgradePair>().GroupBy(upgrade => upgrade.Category))
		{
			upgradeTrees[upgrades.Key] = new UpgradeTree(upgrades);
		}
	}

	/// <summary>
	/// The item with this BrainCloudKey, or null when there is none of type T.
	/// </summary>
	public static T Item<T>(string key) where T : ItemType
	{
		ItemType item;
		Instance.items.TryGetValue(key, out item);
		return item as T;
	}

	public static List<ItemType> Items(ItemCategory category)
	{
		return Instance.items.Values.Where(item => item.IsCategory(category)).ToList();
	}

	public static IEnumerable<KeyValuePair<string, ItemType>> AllItems
	{
		get { return Instance.items; }
	}

	/// <summary>
	/// The first gear of the slot: the one that needs no earlier gear.
	/// </summary>
	public ItemType GetDefaultItem(VanityType vanityType)
	{
		return Gear(vanityType).FirstOrDefault(gear => gear.PreviousGearItem == null);
	}

	public ItemTypeGear GetNextAvailableItem(VanityType vanityType)
	{
		return Gear(vanityType).Where(IsAvailable).OrderBy(gear => gear.Price).FirstOrDefault();
	}

	public ItemType GetNextAvailableItem(ItemCategory category)
	{
		return NextItemInCategory(category);
	}

	/// <summary>
	/// The cheapest item of the category the player can buy next, or null.
	/// </summary>
	public ItemType NextItemInCategory(ItemCategory category)
	{
		return Items(category).Where(IsAvailable).OrderBy(item => item.Price).FirstOrDefault();
	}

	public ItemType NextAffordableItemInCategory(ItemCategory category)
	{
		return Items(category).Where(item => IsAvailable(item) && item.Price <= IdentityHandler.Vault.Coins).OrderBy(item => item.Price).FirstOrDefault();
	}

	public ItemTypeGear GetMostExpensiveAvailableGearYouCanAfford()
	{
		return items.Values.OfType<ItemTypeGear>().Where(gear => IsAvailable(gear) && gear.Price <= IdentityHandler.Vault.Coins).OrderByDescending(gear => gear.Price).FirstOrDefault();
	}

	/// <summary>
	/// How many upgrades of the power's category the player owns.
	/// </summary>
	public int GetPowerUpgradeLevel(ItemCategory category)
	{
		return Items(category).Count(item => IdentityHandler.Vault.Has(item));
	}

	private IEnumerable<ItemTypeGear> Gear(VanityType vanityType)
	{
		return items.Values.OfType<ItemTypeGear>().Where(gear => gear.VanityEffect.VanityType == vanityType);
	}

	/// <summary>
	/// Not owned yet, and for gear the earlier gear in line is owned (or there is none).
	/// </summary>
	private static bool IsAvailable(ItemType item)
	{
		ItemTypeGear gear = item as ItemTypeGear;
		return !IdentityHandler.Vault.Has(item) && (gear == null || gear.PreviousGearItem == null || IdentityHandler.Vault.Has(gear.PreviousGearItem));
	}
}
