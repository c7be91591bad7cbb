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
        switch(PowerType)
        {
            case LemmyPower.PowerBomb: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bombResource.IsUnlocked();
            case LemmyPower.PowerShield: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.shieldResource.IsUnlocked();
            case LemmyPower.AutoClaw: return MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bezerkResource.IsUnlocked();
        }

        // Any other power type throws, so a new LemmyPower needs a case here before its ammo can
        // be offered.
        throw new System.ArgumentOutOfRangeException();
    }
}
