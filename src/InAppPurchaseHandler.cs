/*
 * Awake registers each catalogue item that is an IInAppPurchasable as a store product and starts
 * the store. OnInitialized keeps the controller and extensions, which later purchases and restores
 * need. Buy and restore requests arrive as messages, and their outcomes go back as IAPPurchaseDone
 * or RestorePurchasesDone. Until the store has initialised, a purchase reports NotAvailable and a
 * restore finishes at once.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Messages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using UnityEngine.Purchasing;
using static ElvaRen.Messages.CommerceMessages;

/// <summary>
/// The game's store in front of the engine's Purchasing: it asks the store for the products of
/// the catalogue's real-money items, hands their prices to the items, and buys and restores for
/// the game. Offline the vault answers a purchase itself, so the store is not asked then.
/// </summary>
public class InAppPurchaseHandler : MonoSingleton<InAppPurchaseHandler>, IStoreListener
{
	/// <summary>
	/// Offers by product id, so store callbacks that carry only a product lead back to the game's
	/// item.
	/// </summary>
	private readonly Dictionary<string, IInAppPurchasable> offers = new Dictionary<string, IInAppPurchasable>();
	private IStoreController controller;
	private IExtensionProvider extensions;

	protected override void Awake()
	{
		base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		MessageSystem.Register<PurchaseIAP>(OnPurchaseIAP, gameObject);
		MessageSystem.Register<RestorePurchases>(OnRestorePurchases, gameObject);

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (KeyValuePair<string, ItemType> pair in ItemLibrary.AllItems)
		{
			IInAppPurchasable offer = pair.Value as IInAppPurchasable;
			if (offer != null)
			{
				offers[offer.Key] = offer;
				// OneTimeBuy items become non-consumable products; the rest are consumable and can
				// be bought repeatedly.
				builder.AddProduct(offer.Key, offer.OneTimeBuy ? ProductType.NonConsumable : ProductType.Consumable);
			}
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
		// Store prices go onto each offer before either message is sent, so listeners find them
		// already set.
		ReceivedInAppData received = new ReceivedInAppData(controller.products);
		foreach (ProductData data in received.InAppData)
		{
			offers[data.ProductId].InAppData = data;
		}
		MessageSystem.Send(received);
		MessageSystem.Send(new AfterReceivedInAppData());
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("InAppPurchaseHandler: no store, " + error);
	}

	private void OnPurchaseIAP(PurchaseIAP message)
	{
		if (!Vault.IsOnline)
		{
			return;
		}
		// controller is null until the store has initialised, or after it failed, so the offer
		// counts as not available then.
		Product product = controller != null ? controller.products.WithID(message.Offer.Key) : null;
		if (product == null)
		{
			MessageSystem.Send(new IAPPurchaseDone(message.Offer, IAPPurchaseDone.PurchaseStatus.NotAvailable));
			return;
		}
		controller.InitiatePurchase(product);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product product = e.purchasedProduct;
		MessageSystem.Send(new IAPPurchaseDone(offers[product.definition.id], IAPPurchaseDone.PurchaseStatus.Success, product.receipt, product.transactionID, product.definition.id));
		// Complete tells the store the purchase is finished once the success message is out.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("InAppPurchaseHandler: " + product.definition.id + " not bought, " + reason);
		MessageSystem.Send(new IAPPurchaseDone(offers[product.definition.id], IAPPurchaseDone.PurchaseStatus.Fail));
	}

	/// <summary>
	/// Without a store there is nothing to restore.
	/// </summary>
	private void OnRestorePurchases(RestorePurchases message)
	{
		if (extensions == null)
		{
			MessageSystem.Send(new RestorePurchasesDone());
			return;
		}
		// RestorePurchasesDone follows whatever the restore's result.
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => MessageSystem.Send(new RestorePurchasesDone()));
	}
}
