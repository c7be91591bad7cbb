using ElvaRen.Framework.Localization;
using ElvaRen.Messages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

/// <summary>
/// The hammer that cracks the egg named by EggKey. It is bought with real money when
/// OnlyBuyWithRealMoney is set, otherwise earned by watching an ad.
/// </summary>
[System.Serializable]
public class ItemTypeHammer : ItemType, IOffer, IInAppPurchasable
{
	public string EggKey;
	public bool OnlyBuyWithRealMoney;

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
	private LocalizedString _salesPitch;
	public LocalizedString SalesPitch
	{
		get
		{
			return _salesPitch;
		}
	}
}
