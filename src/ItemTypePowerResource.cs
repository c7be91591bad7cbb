/*
 * A power resource reports whether its power is unlocked. It matches its PowerKey against the
 * library's bomb, shield and bezerk resources and reads the matching flag from the current save
 * game.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

[System.Serializable, Category("Powers")]
public class ItemTypePowerResource : ItemType
{
	public ItemCategory PowerKey;
    [UnityEngine.SerializeField]
    private int requiresEys;

    public int RequiresEyes
    {
        get
        {
            return this.requiresEys;
        }
    }

    public bool IsUnlocked()
    {
        var saveGame = MonoSingleton<SessionHandler>.Instance.SaveGame;
        // Without a loaded save nothing counts as unlocked, and a PowerKey matching none of the
        // three resources also returns false.
        if (saveGame == null)
            return false;
        
        if (PowerKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bombResource.PowerKey && saveGame.BombsUnlocked)
            return true;
        if (PowerKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.shieldResource.PowerKey && saveGame.ShieldUnlocked)
            return true;
        if (PowerKey == MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.bezerkResource.PowerKey && saveGame.BezerkUnlocked)
            return true;
        
        return false;
    }
}
