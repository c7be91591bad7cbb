/*
 * Shows an owned item, looked up by key in ItemLibrary. It toggles an egg or hammer badge by the
 * item's category, copies the item icon's atlas, color and sprite into a sprite, and writes the
 * item's name to a label. Each UI reference is null-checked, so any of them may be left
 * unassigned.
 */
using UnityEngine;

public class AllreadyOwnWidget : MonoBehaviour 
{
    [SerializeField]
    GameObject hammerIcon;
    [SerializeField]
    GameObject eggIcon;

    [SerializeField]
    UISprite itemIcon;
    [SerializeField]
    UILabel itemNameLabel;

    
    public void UpdateWidget( string itemKey )
    {
        ItemType allreadyOwn = ItemLibrary.Item<ItemType>( itemKey );

        // Badges change only when both are assigned. Egg is tested first, so an item in both
        // categories shows only the egg badge, and an item in neither hides both.
        if( hammerIcon != null && eggIcon != null )
        {
            if( allreadyOwn.IsCategory( ItemCategory.Egg ) )
            {
                hammerIcon.SetActive( false );
                eggIcon.SetActive( true );
            }
            else if( allreadyOwn.IsCategory( ItemCategory.Hammer ) )
            {
                eggIcon.SetActive( false );
                hammerIcon.SetActive( true );
            }
            else
            {
                hammerIcon.SetActive( false );
                eggIcon.SetActive( false );
            }
        }

        if( itemIcon != null && allreadyOwn.icon != null )
        {
            itemIcon.atlas = allreadyOwn.icon.Atlas;
            itemIcon.color = allreadyOwn.icon.Color;
            itemIcon.spriteName = allreadyOwn.icon.SpriteName;
            // Resizes the sprite to its native pixel size, so it must come after the sprite name
            // is set.
            itemIcon.MakePixelPerfect();
        }

        if( itemNameLabel != null )
        {
            itemNameLabel.text = allreadyOwn.Name;
        }

    }
}
