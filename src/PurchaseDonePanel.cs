/*
 * Pops up a panel describing an item right after it is bought in the pitstop. Awake registers for
 * ItemPurchased and then hides the object. For a purchase made while the game state is InPitstop,
 * the item's name, short and long descriptions and icon are filled in and the AnimatedPanel opens.
 * Items in the PowerResource, ShieldUpgrade, BezerkUpgrade and BombUpgrade categories are skipped.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.CommerceMessages;

public class PurchaseDonePanel: MonoBehaviour
{
    public UILocalizeLabel ItemName;
    public UILocalizeLabel ItemShortDescription;
    public UILocalizeLabel ItemLongDescription;
    public UISprite ItemIcon;

    private AnimatedPanel m_panel;

    void Awake()
    {
        MessageSystem.Register<ItemPurchased>(ItemPurchased, gameObject);
        m_panel = GetComponent<AnimatedPanel>();
        gameObject.SetActive(false);
    }

    private void ItemPurchased(ItemPurchased obj)
    {

        if (Core.GlobalState != Core.State.InPitstop)
            return;

        if(obj.itemType == null)
            return;

        ItemType itemType = obj.itemType;

        if (itemType.IsCategory(ItemCategory.PowerResource) ||
            itemType.IsCategory(ItemCategory.ShieldUpgrade) ||
            itemType.IsCategory(ItemCategory.BezerkUpgrade) ||
            itemType.IsCategory(ItemCategory.BombUpgrade)
            )
            return;

        ItemName.SetLocalizedString(itemType.nameK);
        ItemShortDescription.SetLocalizedString(itemType.shortDescriptionK);
        ItemLongDescription.SetLocalizedString(itemType.descriptionK);

        if(ItemIcon != null && itemType != null && itemType.icon != null)
        {
            itemType.icon.SetOnSprite(ItemIcon);
        }

        m_panel.Open();
    }
}
