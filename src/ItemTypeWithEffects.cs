using UnityEngine;

/// <summary>
/// An item whose effects change the game's settings while the player owns it (or, for a
/// temporary item, while it is the active one); ItemEffectManager applies them.
/// </summary>
[System.Serializable]
public abstract class ItemTypeWithEffects : ItemType
{
	[SerializeField]
	private ItemEffect[] _itemEffects = new ItemEffect[0];

	public ItemEffect[] ItemEffects
	{
		get
		{
			return _itemEffects;
		}
	}
}
