/*
 * An effect-carrying gold item sold through in-app purchase: it keeps a serialized iOS product ID,
 * a localized purchase message and sales pitch, and runtime product data that Unity does not
 * serialize.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[System.Serializable]
public class ItemTypeGold : ItemTypeWithEffects, IOffer, IInAppPurchasable
{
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
