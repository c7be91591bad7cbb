/*
 * Offer rule that picks only among items listed in AllowedItems.
 */
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[Category("Shop")]
public class ItemRule : OfferRule
{
    public List<ItemType> AllowedItems;

    public override ItemType CreateItem(IEnumerable<ItemType> items)
    {
        // Intersect keeps the input order and drops duplicates; with no overlap, the base pick
        // returns null.
        items = items.Intersect(AllowedItems);
        return base.CreateItem(items);
    }
}
