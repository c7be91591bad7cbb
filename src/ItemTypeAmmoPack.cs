using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

[Category("Items")]
public class ItemTypeAmmoPack : ItemType
{
	public LemmyPower PowerType;

    /// <summary>
    /// Ammo can only be bought once the matching power is unlocked.
    /// </summary>
    public override bool CanBuy()
    {
        return GetPowerResource().IsUnlocked();
    }

    /// <summary>
    /// The power's resource in the library: the pack's quantity goes to it, and the power buttons
    /// count it.
    /// </summary>
    public ItemTypePowerResource GetPowerResource()
    {
        switch(PowerType)
        {
            case LemmyPower.PowerBomb: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bombResource;
            case LemmyPower.PowerShield: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.shieldResource;
            case LemmyPower.AutoClaw: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bezerkResource;
        }

        // Any other power type throws, so a new LemmyPower needs a case here before its ammo can
        // be offered.
        throw new System.ArgumentOutOfRangeException();
    }
}
