/*
 * Unity property attribute holding an optional KeyType, which is null when built without
 * arguments.
 */
using UnityEngine;
using System;

public class ItemTypeKeyAttribute : PropertyAttribute
{
    public ItemTypeKeyAttribute()
    {
        KeyType = null;
    }

    public ItemTypeKeyAttribute(Type keyType)
    {
        KeyType = keyType;
    }

    public Type KeyType { get; private set; }
}
