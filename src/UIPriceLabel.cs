/*
 * Shows an in-app purchase's formatted price on a label when enabled. It shows a dash when there
 * is no purchasable or no price.
 */
using UnityEngine;
using System.Security.Policy;
using ElvaRen.Tentacles2Touch;

public class UIPriceLabel : MonoBehaviour
{
    public ItemType Item;
    public IInAppPurchasable IAPPurchasable;
    public UILabel Label;
    private void Awake()
    {

    }

    private void OnEnable()
    {
        // An Item that implements IInAppPurchasable replaces any IAPPurchasable already set. Any
        // other Item leaves it unchanged.
        if (Item != null && Item is IInAppPurchasable)
            IAPPurchasable = Item as IInAppPurchasable;

        if (IAPPurchasable != null)
        {
            if (!string.IsNullOrEmpty(IAPPurchasable.InAppData.FormattedPrice))
            {
                Label.text = IAPPurchasable.InAppData.FormattedPrice;
            }
            else
            {
                Label.text = "-";
            }
        }
        else
        {
            Label.text = "-";
        }
    }
}
