/*
 * Holds an in-app purchasable item with a day count, a localized purchase message and sales pitch,
 * and product data that is set at runtime and not serialized by Unity.
 */
using JsonFx.Json;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[System.Serializable]
public class ItemTypeDisableAds : ItemType, IOffer, IInAppPurchasable
{
	public int Days;
	[SerializeField]
	private LocalizedString _purchasedMessage;
	public ProductData InAppData { get; set; }
	public LocalizedString PurchasedMessage
	{
		get
		{
			return _purchasedMessage;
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
