/*
 * Defines the payloads for vault and store events, nested in a struct that has no members of its
 * own. Their fields are set once by their constructors, and the empty structs signal their event
 * by type alone. ReceivedInAppData turns a Unity IAP ProductCollection into ProductData values,
 * and IAPPurchaseDone reports a store transaction with its nested PurchaseStatus.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine.Purchasing;

namespace ElvaRen.Messages
{
	public struct CommerceMessages
	{
		public struct VaultError : Message
		{
			public readonly string Message;			

			public VaultError(string message)
			{
				Message = message;				
			}
		}

        public struct ItemPurchased : Message
        {
            public readonly IOffer Offer;
            public readonly ItemType itemType;
            /// <summary>
            /// The gold spent is split between free and paid gold; the struct neither checks nor
            /// sums the two amounts.
            /// </summary>
            public readonly int FreeGoldSpend;
            public readonly int PaidGoldSpend;

            public ItemPurchased(IOffer offer, int freeGoldSpend, int paidGoldSpend)
            {
                // itemType holds the same offer viewed as an ItemType, or null for any other
                // IOffer, so receivers can read item data without casting.
                if(offer is ItemType)
                {
                    itemType = offer as ItemType;
                }
                else
                {
                    itemType = null;
                }
                Offer = offer;
                FreeGoldSpend = freeGoldSpend;
                PaidGoldSpend = paidGoldSpend;
            }
        }        

		public struct GoldAdded : Message
		{
			public readonly string Reason;
			public readonly int AmountAdded;

			public GoldAdded(string reason, int amountAdded)
			{
				Reason = reason;
				AmountAdded = amountAdded;
			}
		}

		public struct PurchaseIAP : Message
		{
			public readonly IInAppPurchasable Offer;

			public PurchaseIAP(IInAppPurchasable offer)
			{
				Offer = offer;
			}
		}

		public struct IAPPurchaseDone : Message
		{
			public readonly IInAppPurchasable Offer;
			public readonly PurchaseStatus Status;
			public readonly string Receipt;
			public readonly string Orderid;
			public readonly string Productid;

			/// <summary>
			/// Only the offer and status are required, so a result reported without a store
			/// transaction can leave out the receipt and ids.
			/// </summary>
			public IAPPurchaseDone(IInAppPurchasable offer, PurchaseStatus status, string receipt = "", string orderid = "", string productid = "")
			{
				this.Offer = offer;
				this.Status = status;
				this.Receipt = receipt;
				this.Orderid = orderid;
				this.Productid = productid;		
			}

			public enum PurchaseStatus
			{
				Success,
				Cancelled,
				Fail,
				AlreadyPurchased,
				Offline,
				SyncNeeded,
                NotAvailable,
                XBoxNeeded
			}
		}

		public struct OfflineSyncCredit : Message
		{
			public readonly int Amount;

			public OfflineSyncCredit(int amount)
			{
				Amount = amount;
			}
		}

        public struct ReceivedInAppData : Message
        {
            /// <summary>
            /// Unlike the other payload fields this one is writable, and its array can be changed
            /// by whoever receives the message.
            /// </summary>
            public ProductData[] InAppData;

            public ReceivedInAppData(ProductCollection products)
            {
                // Builds one ProductData per store product, in the order of products.all; an empty
                // collection yields an empty array.
                InAppData = new ProductData[products.all.Length];

                for (int i = 0; i < InAppData.Length; i++)
                {
                    InAppData[i] = new ProductData(products.all[i]);
                }
            }

            public ReceivedInAppData(ProductData[] inAppData)
            {
                // Keeps the caller's array reference rather than a copy.
                InAppData = inAppData;
            }
        }

		/// <summary>
		/// Carries no data; its type alone marks the event.
		/// </summary>
		public struct AfterReceivedInAppData : Message
		{
		}

		public struct RestorePurchases : Message
		{
		}

		public struct RestorePurchasesDone : Message
		{
		}

		/// <summary>
		/// Sent after anything in the vault changed: gold, items or their counts.
		/// </summary>
		public struct VaultChanged : Message
		{
		}
	}
}
