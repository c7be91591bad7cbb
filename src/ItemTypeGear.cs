using UnityEngine;

/// <summary>
/// A vanity item for one of Lemmy's gear slots (the slot of its VanityEffect). Gear of a slot is
/// bought in line: PreviousGearItem must be owned first, unless it is null.
/// </summary>
[System.Serializable]
public class ItemTypeGear : ItemType
{
	public int GearLevel;
	public ItemTypeGear PreviousGearItem;
	public VanityEffect VanityEffect;

	/// <summary>
	/// Whether the save game has this item chosen for its slot.
	/// </summary>
	public bool IsEquipped()
	{
		return SessionHandler.Instance.SaveGame.activeVanityItems[VanityEffect.VanityType] == BrainCloudKey;
	}

	/// <summary>
	/// Whether Lemmy wears this item right now, equipped or previewed.
	/// </summary>
	public bool IsShown()
	{
		return LemmyVanityItemsHandler.Instance != null && Equals(LemmyVanityItemsHandler.Instance.GetGear(VanityEffect.VanityType));
	}
}
