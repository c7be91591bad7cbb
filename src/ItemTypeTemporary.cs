/*
 * A temporary item cannot be bought while an item with its BrainCloud key is the active temporary
 * item.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

[System.Serializable]
public class ItemTypeTemporary : ItemTypeWithEffects
{
    public override bool CanBuy()
    {
        return !Equals(MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance.TemporaryItem) && base.CanBuy();
    }
}
