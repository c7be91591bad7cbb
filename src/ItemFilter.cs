/*
 * Base asset for shop item filters; each subclass returns the subset of the given items it allows
 * for the selector.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;

[Category("Shop")]
public abstract class ItemFilter : ScriptableObject
{
	public abstract IEnumerable<ItemType> FilterItems(IEnumerable<ItemType> items, ShopItemSelector selector);
}
