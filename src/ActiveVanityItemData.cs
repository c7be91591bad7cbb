/*
 * Stores the chosen item key for each of four vanity slots and merges two such sets. A slot counts
 * as "nothing chosen" while it holds that slot's default key from the ItemLibrary singleton. The
 * indexer maps a VanityType to its field, with Body read and written through the accessory key.
 * ReplaceItemsIfNotDefault lets the other set win wherever it has a real choice.
 * ReplaceDefaultItems keeps this set's real choices and fills only its default slots from the
 * other set.
 */
using UnityEngine;
using System;
using ElvaRen.Framework;

/// <summary>
/// This class keeps track of which vanity items the player has currently chosen.
/// </summary>
[Serializable]
public class ActiveVanityItemData
{

    /// <summary>
    /// The brain cloud key of the currently active tentacle item.
    /// </summary>
    public string tentacleItemKey;
    /// <summary>
    /// The brain cloud key of the currently active eye item.
    /// </summary>
    public string eyeItemKey;
    /// <summary>
    /// The brain cloud key of the currently active trail item.
    /// </summary>
    public string trailItemKey;
    /// <summary>
    /// The brain cloud key of the currently active accessory item.
    /// </summary>
    public string accessoryItemKey;

    /// <summary>
    /// The getters only read the public fields, which stay writable directly, so code that assigns
    /// the fields skips both these properties and the indexer.
    /// </summary>
    public string TentacleItemKey { get { return tentacleItemKey; } }

    public string EyeItemKey { get { return eyeItemKey; } }

    public string TrailItemKey { get { return trailItemKey; } }

    public string AccessoryItemKey { get { return accessoryItemKey; } }

    /// <summary>
    /// The getter and the setter use the same mapping, and a VanityType other than the four listed
    /// throws ArgumentException in both, so a new enum value needs a case added to each switch.
    /// </summary>
    public string this[VanityType vanityType]
    {
        get
        {
            switch ( vanityType )
            {
                case VanityType.Body:
                    return accessoryItemKey;
                case VanityType.Eye:
                    return eyeItemKey;
                case VanityType.Tentacle:
                    return tentacleItemKey;
                case VanityType.Trail:
                    return trailItemKey;
                default:
                    throw new ArgumentException();
            }
        }

        set
        {
            switch ( vanityType )
            {
                case VanityType.Body:
                    accessoryItemKey = value;
                    break;
                case VanityType.Eye:
                    eyeItemKey = value;
                    break;
                case VanityType.Tentacle:
                    tentacleItemKey = value;
                    break;
                case VanityType.Trail:
                    trailItemKey = value;
                    break;
                default:
                    throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Each slot is copied from activeVanityItems only when its key differs from the library's
    /// default key for that slot. For example, other = {Eye: X, Trail: default} changes eyeItemKey
    /// to X and leaves trailItemKey unchanged. The argument must not be null, and each call makes
    /// four default-item lookups.
    /// </summary>
    public void ReplaceItemsIfNotDefault( ActiveVanityItemData activeVanityItems )
    {
        if ( activeVanityItems.AccessoryItemKey != MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem( VanityType.Body ).BrainCloudKey )
        {
            accessoryItemKey = activeVanityItems.AccessoryItemKey;
        }

        if ( activeVanityItems.TentacleItemKey != MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem( VanityType.Tentacle ).BrainCloudKey )
        {
            tentacleItemKey = activeVanityItems.TentacleItemKey;
        }

        if ( activeVanityItems.EyeItemKey != MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem( VanityType.Eye ).BrainCloudKey )
        {
            eyeItemKey = activeVanityItems.EyeItemKey;
        }

        if ( activeVanityItems.TrailItemKey != MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem( VanityType.Trail ).BrainCloudKey )
        {
            trailItemKey = activeVanityItems.TrailItemKey;
        }
    }

    /// <summary>
    /// This tests this object's own slots instead of the argument's. Only a slot still holding its
    /// default key takes the other set's value, which may itself be a default. For example, this =
    /// {Eye: default, Tentacle: T} merged with other = {Eye: E, Tentacle: U} gives {Eye: E,
    /// Tentacle: T}.
    /// </summary>
    public void ReplaceDefaultItems( ActiveVanityItemData otherVanityItems )
    {
        if ( accessoryItemKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem( VanityType.Body ).BrainCloudKey )
        {
            accessoryItemKey = otherVanityItems.AccessoryItemKey;
        }

        if ( tentacleItemKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem( VanityType.Tentacle ).BrainCloudKey )
        {
            tentacleItemKey = otherVanityItems.TentacleItemKey;
        }

        if ( eyeItemKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem( VanityType.Eye ).BrainCloudKey )
        {
            eyeItemKey = otherVanityItems.EyeItemKey;
        }

        if ( trailItemKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem( VanityType.Trail ).BrainCloudKey )
        {
            trailItemKey = otherVanityItems.TrailItemKey;
        }
    }
}
