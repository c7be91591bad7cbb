/*
 * Extends IOffer with localized sales and purchased messages plus settable ProductData.
 */
using UnityEngine;

using ElvaRen.Messages;
using ElvaRen.Framework.Localization;

namespace ElvaRen.Tentacles2Touch {
	public interface IInAppPurchasable : IOffer {
		LocalizedString SalesPitch { get; }
		LocalizedString PurchasedMessage { get; }
		ProductData InAppData { get; set; }
	}
}
