/*
 * A revive token is a plain item with no extra data.
 */
using ElvaRen.Framework;

[System.Serializable, Category("Items")]
public class ItemTypeReviveToken : ItemType
{
}
