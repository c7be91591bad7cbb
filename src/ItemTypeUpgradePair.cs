/*
 * An effect-carrying item that adds only a serialized pair key string.
 */
using UnityEngine;

[System.Serializable]
public class ItemTypeUpgradePair : ItemTypeWithEffects
{
    public string PairKey;
}
