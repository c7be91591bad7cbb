/*
 * Shop item filter that offers the next unowned step of each gear chain, checking ownership in
 * IdentityHandler.Vault.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;
using ElvaRen.Tentacles2Touch;

[Category("Shop")]
public class GearItemAvailableFilter : ItemFilter {

    public override IEnumerable<ItemType> FilterItems(IEnumerable<ItemType> items, ShopItemSelector selector)
    {
        List<ItemType> result = new List<ItemType>();

        foreach (var item in items)
        {
            // Items that are not ItemTypeGear are dropped; a gear item passes when it has no
            // previous item or owns that one, and is not owned itself, so owning only A in a chain
            // A, B, C lets just B through.
            var gearItem = item as ItemTypeGear;
            if (gearItem != null)
            {
                if ((gearItem.PreviousGearItem == null || IdentityHandler.Vault.Has(gearItem.PreviousGearItem)))
                {
                    if (!IdentityHandler.Vault.Has(gearItem))
                    {
                        result.Add(item);
                    }
                }
            }
        }
        return result;
    }
}
