/*
 * An effect-carrying item sold through in-app purchase, with a serialized iOS product ID, a
 * localized purchase message and sales pitch.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class ItemTypePermanentMultiplier : ItemTypeWithEffects, IOffer, IInAppPurchasable
{
    /// <summary>
    /// This auto-property has no SerializeField, so it stays null in the asset until something sets
    /// it at runtime.
    /// </summary>
    public ProductData InAppData { get; set; }
     
    [SerializeField]
    private LocalizedString _purchasedMessage;
    public LocalizedString PurchasedMessage
    {
        get
        {
            return _purchasedMessage;
        }
    }
    [SerializeField]
    private string iosProductID;
    public string IOSProducID {
        get {
            return iosProductID;
        }
    }
    
    [SerializeField]
    private LocalizedString _salesPitch;
    public LocalizedString SalesPitch
    {
        get
        {
            return _salesPitch;
        }
    }
}
