/*
 * Describes one change to a player's vault as a plain record. Coins holds the coin change, Amount
 * the item count change, and Key and ItemName name the item; negative values take away and
 * positive values grant. The constructor is private, so instances come only from the static
 * factories, each of which sets its own sign convention. Status starts at NotProcessed, the enum's
 * default, and is moved on by other code.
 */
namespace ElvaRen.Tentacles2Touch
{
	public class VaultTransaction
	{
		public enum TransactionStatus
		{
			NotProcessed,
			BeingProcessed,
			Done,
			Error
		}

		public const string COINS = "Coins";

		/// <summary>
		/// Signed coin change: BuyMultipleItems(key, name, 3, 30) stores -30 here.
		/// </summary>
		public int Coins;

		public bool PaidCoins;

		public VaultTransaction.TransactionStatus Status;

		public string Key = string.Empty;

		public string ItemName = string.Empty;

		/// <summary>
		/// Defaults to 1, so factories that set no amount, such as BuySingleItem, mean one item;
		/// ConsumeItems stores the negated count.
		/// </summary>
		public int Amount = 1;

		public string Reason = string.Empty;

		public string Receipt;

		public string orderID;

		public string productID;

		public bool IsCoins
		{
			get
			{
				// Compares against the same literal as COINS, so it is true for the coin factories
				// and for any transaction whose item name is "Coins".
				return this.ItemName == "Coins";
			}
		}

		private VaultTransaction()
		{
		}

		internal static VaultTransaction Create(string key, string itemName, int amount, int coins, string reason, bool paidCoins)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = itemName,
				Reason = reason,
				Amount = amount,
				Coins = coins,
				PaidCoins = paidCoins
			};
		}

		public static VaultTransaction CreateCoins(int amount, string reason)
		{
			return new VaultTransaction
			{
				Key = "Coins",
				ItemName = "Coins",
				Reason = reason,
				Coins = amount
			};
		}

		public static VaultTransaction CreatePaidCoins(int amount, string reason, string receipt, string orderid = "", string productid = "")
		{
			return new VaultTransaction
			{
				Key = "Coins",
				ItemName = "Coins",
				Reason = reason,
				Coins = amount,
				PaidCoins = true,
				Receipt = receipt,
				orderID = orderid,
				productID = productid
			};
		}

		public static VaultTransaction BuySingleItem(string key, int price)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = key,
				Coins = -price
			};
		}

		public static VaultTransaction BuyMultipleItems(string key, string itemName, int amount, int totalPrice)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = itemName,
				Amount = amount,
				Coins = -totalPrice
			};
		}

		public static VaultTransaction ConsumeItems(string key, string itemName, int amount)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = itemName,
				Amount = -amount
			};
		}

		public static VaultTransaction GiveSingleItem(string key)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = key
			};
		}

		public static VaultTransaction GiveSingleItem(string key, string receipt, string orderid, string productid)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = key,
				Receipt = ((!string.IsNullOrEmpty(receipt)) ? receipt : string.Empty),
				orderID = orderid,
				productID = productid
			};
		}

		public static VaultTransaction GiveMultipleItems(string key, string itemName, int amount)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = itemName,
				Amount = amount
			};
		}

		public static VaultTransaction GiveMultipleItems(string key, string itemName, int amount, string receipt, string orderid, string productid)
		{
			return new VaultTransaction
			{
				Key = key,
				ItemName = itemName,
				Amount = amount,
				Receipt = ((!string.IsNullOrEmpty(receipt)) ? receipt : string.Empty),
				orderID = orderid,
				productID = productid
			};
		}

		public override string ToString()
		{
			if (this.IsCoins)
			{
				return string.Format("{0} coins - {1}", this.Coins, this.Reason);
			}
			// Placeholders are out of argument order: {4} is Coins and {3} is Reason. With Amount
			// 3, ItemName "Gem", Key "g", Reason "shop" and Coins -30, this gives "3 of Gem with
			// key g for -30 - shop".
			return string.Format("{0} of {1} with key {2} for {4} - {3}", new object[]
			{
				this.Amount,
				this.ItemName,
				this.Key,
				this.Reason,
				this.Coins
			});
		}
	}
}
